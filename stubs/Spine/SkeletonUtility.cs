// Stand-in for spine-unity's SkeletonUtility and BoneFollower. The placeholder skeletons have no
// bones, so BoneFollower keeps its settings only.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonUtility : MonoBehaviour
    {
        SkeletonRenderer m_skeletonRenderer;

        /// <summary>The skeleton this utility works on: the SkeletonRenderer (or SkeletonAnimation)
        /// on the same object unless set.</summary>
        public SkeletonRenderer skeletonRenderer
        {
            get
            {
                if (m_skeletonRenderer == null) m_skeletonRenderer = GetComponent<SkeletonRenderer>();
                return m_skeletonRenderer;
            }
            set { m_skeletonRenderer = value; }
        }
    }

    public class BoneFollower : MonoBehaviour
    {
        public bool followBoneRotation = true;
    }
}
