/*
 * Plays a named Spine animation on track 0 of this object's SkeletonAnimation, replacing the
 * current one.
 */
using Spine.Unity;
using UnityEngine;


public class SpineAnimationFollower : MonoBehaviour
{
    private SkeletonAnimation _spineAnimation;

    private void Awake()
    {
        _spineAnimation = GetComponent<SkeletonAnimation>();
    }

    public void SetAnimation(string animationName, bool loop)
    {
        _spineAnimation.state.SetAnimation(0, animationName, loop);
    }
}
