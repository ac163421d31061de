// Stand-in for spine-unity's SkeletonRenderer and SkeletonAnimation: a skeleton whose
// AnimationState advances each frame (in Update) by the scaled frame time times timeScale, playing
// the placeholder animations of its SkeletonDataAsset. Nothing is drawn.
using System;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonRenderer : MonoBehaviour
    {
        /// <summary>The skeleton's data; shared by the copies Instantiate makes.</summary>
        public SkeletonDataAsset skeletonDataAsset;

        [NonSerialized] Skeleton m_skeleton;

        public Skeleton skeleton
        {
            get
            {
                if (m_skeleton == null) m_skeleton = new Skeleton();
                return m_skeleton;
            }
        }

        internal Animation FindAnimation(string animationName)
        {
            if (skeletonDataAsset == null) skeletonDataAsset = new SkeletonDataAsset();
            return skeletonDataAsset.FindAnimation(animationName);
        }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        public float timeScale = 1f;
        /// <summary>Whether the starting animation (_animationName) loops.</summary>
        public bool loop;
        [SerializeField] string _animationName;

        [NonSerialized] AnimationState m_state;

        /// <summary>Made when first needed (at the latest in Awake), starting _animationName on track 0.</summary>
        public AnimationState state
        {
            get
            {
                if (m_state == null)
                {
                    m_state = new AnimationState(FindAnimation);
                    if (!string.IsNullOrEmpty(_animationName)) m_state.SetAnimation(0, _animationName, loop);
                }
                return m_state;
            }
        }

        /// <summary>Not a Spine API: defines a placeholder animation in this skeleton's data (made
        /// if missing): its length in seconds and its events, each a time and an event name.</summary>
        public void SetAnimationData(string animationName, float duration, params (float time, string eventName)[] events)
        {
            if (skeletonDataAsset == null) skeletonDataAsset = new SkeletonDataAsset();
            skeletonDataAsset.DefineAnimation(animationName, duration, events);
        }

        void Awake()
        {
            _ = state;
        }

        void Update()
        {
            if (m_state != null) m_state.Update(Time.deltaTime * timeScale);
        }
    }
}
