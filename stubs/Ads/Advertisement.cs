// Stand-in for Unity Ads (UnityEngine.Advertisements): the dashboard's two placements, "video" and
// "rewardedVideo", are always ready; a shown ad plays to its end and reports ShowResult.Finished
// through ShowOptions.resultCallback on the next frame (even while Time.timeScale is 0), as the real
// SDK answers after the ad. Other placements are not ready and answer Failed.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static readonly string[] s_placements = { "video", "rewardedVideo" };
        static readonly Dictionary<string, int> s_shown = new Dictionary<string, int>();

        public static bool IsReady(string placementId)
        {
            return Array.IndexOf(s_placements, placementId) >= 0;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Action<ShowResult> callback = showOptions == null ? null : showOptions.resultCallback;
            if (!IsReady(placementId))
            {
                Debug.Log("Unity Ads: placement '" + placementId + "' is not ready");
                AdPlayer.Later(callback, ShowResult.Failed);
                return;
            }
            int count;
            s_shown.TryGetValue(placementId, out count);
            s_shown[placementId] = count + 1;
            Debug.Log("Unity Ads: showing placement '" + placementId + "'");
            AdPlayer.Later(callback, ShowResult.Finished);
        }

        /// <summary>Not a Unity API: how many ads of the placement were shown in this process.</summary>
        public static int ShownCount(string placementId)
        {
            int count;
            return placementId != null && s_shown.TryGetValue(placementId, out count) ? count : 0;
        }

        /// <summary>Not a Unity API: forgets the shown counts.</summary>
        public static void ResetShownCounts() { s_shown.Clear(); }
    }

    /// <summary>Delivers the results of the ads shown, on the frame after each was shown.</summary>
    sealed class AdPlayer : Component, IEngineUpdate
    {
        static AdPlayer s_player;

        [NonSerialized] readonly List<(int frame, Action<ShowResult> callback, ShowResult result)> m_pending = new List<(int, Action<ShowResult>, ShowResult)>();

        internal static void Later(Action<ShowResult> callback, ShowResult result)
        {
            if (s_player == null)
            {
                GameObject go = new GameObject("UnityAds");
                Object.DontDestroyOnLoad(go);
                s_player = go.AddComponent<AdPlayer>();
            }
            s_player.m_pending.Add((Time.frameCount, callback, result));
        }

        public void EngineFixedUpdate() { }

        public void EngineUpdate()
        {
            foreach (var p in m_pending.ToArray())
            {
                if (p.frame >= Time.frameCount) continue;
                m_pending.Remove(p);
                Debug.Log("Unity Ads: ad result " + p.result);
                if (p.callback != null) p.callback(p.result);
            }
        }
    }
}
