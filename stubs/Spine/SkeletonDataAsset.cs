// Stand-in for spine-unity's SkeletonDataAsset (a ScriptableObject asset in Unity): the placeholder
// skeleton data of a skeleton, only its animations with their lengths and named events. Several
// skeletons (and the copies Instantiate makes) may share one asset.
using System;
using System.Collections.Generic;

namespace Spine.Unity
{
    public class SkeletonDataAsset : UnityEngine.Object
    {
        /// <summary>Length of an animation the data does not define.</summary>
        public const float DefaultAnimationDuration = 1f;

        readonly Dictionary<string, Animation> m_animations = new Dictionary<string, Animation>();

        public SkeletonDataAsset() { name = "SkeletonDataAsset"; }

        /// <summary>Not a Spine API: defines (or redefines) a placeholder animation, its length in
        /// seconds and its events, each a time in seconds from the start and an event name.</summary>
        public void DefineAnimation(string animationName, float duration, params (float time, string eventName)[] events)
        {
            if (animationName == null) throw new ArgumentNullException("animationName");
            Animation animation = new Animation(animationName, Math.Max(0f, duration));
            List<(float time, string eventName)> sorted = new List<(float time, string eventName)>(events ?? new (float, string)[0]);
            sorted.Sort((a, b) => a.time.CompareTo(b.time));
            foreach ((float time, string eventName) e in sorted)
                animation.events.Add(new Event(e.time, new EventData(e.eventName)));
            m_animations[animationName] = animation;
        }

        /// <summary>The animation by name; one the data does not define lasts
        /// DefaultAnimationDuration and has no events.</summary>
        internal Animation FindAnimation(string animationName)
        {
            Animation animation;
            if (m_animations.TryGetValue(animationName, out animation)) return animation;
            return new Animation(animationName, DefaultAnimationDuration);
        }
    }
}
