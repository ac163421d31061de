/*
 * Resets the Spine skeleton to its setup pose each time an animation starts, when component,
 * skeleton and state all exist at Start.
 */
using Spine;
using Spine.Unity;
using UnityEngine;

public class SkeletonAutoreset : MonoBehaviour
{
    private void Start()
    {
        var anim = GetComponent<SkeletonAnimation>();
        if (anim == null) {
            return;
        }

        var skeleton = anim.skeleton;
        if (skeleton == null)
            return;

        var state = anim.state;
        if (state == null)
            return;

        state.Start += _ =>
            skeleton.SetToSetupPose();
    }
}
