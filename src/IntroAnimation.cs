using UnityEngine;
using Spine.Unity;
using Spine;
using AnimationState = Spine.AnimationState;

public class IntroAnimation : MonoBehaviour {

    private Animator introAnimator;
    public SkeletonAnimation baseSkeleton;
    public SkeletonAnimation sailSkeleton;
	
    // Use this for initialization
    void Start () {
        introAnimator = GetComponent<Animator>();
	}

    public void LaunchIdleBoat()
    {
        // Both skeletons are set on track 0 with the same looping name, so the two parts stay in
        // sync. Each skeleton must define the animation.
        baseSkeleton.state.SetAnimation(0, "idle", true);
        sailSkeleton.state.SetAnimation(0, "idle", true);
    }

    public void LaunchRunBoat()
    {
        baseSkeleton.state.SetAnimation(0, "run", true);
        sailSkeleton.state.SetAnimation(0, "run", true);
    }

    /// <summary>
    /// Called by an animation event at the end of the long intro, to hand control back to the
    /// menu.
    /// </summary>
    public void LongIntroFinished()
    {
        MenuManager.Instance.LongIntroFinished();
    }
}
