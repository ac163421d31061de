// Stand-in for the AdTrial ad SDK (Adtrial): no ad is ever available, so RequestAd answers false
// and none of the result events is raised.
using System;

namespace Adtrial
{
    public class AdTrial
    {
        static readonly AdTrial s_instance = new AdTrial();

        public static AdTrial Instance { get { return s_instance; } }

        public static event Action OnAdRewarded;
        public static event Action OnAdNoReward;
        public static event Action OnNoAdAvailable;

        /// <summary>Whether the SDK is set up to serve ads: not here.</summary>
        public bool Available { get { return false; } }

        /// <summary>Whether an ad is loaded: never.</summary>
        public bool CheckAd() { return false; }

        /// <summary>Asks for an ad; false, as none is available.</summary>
        public bool RequestAd() { return false; }
    }
}
