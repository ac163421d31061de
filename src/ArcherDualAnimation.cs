/*
 * Drives an archer drawn as two Spine skeletons, a lower and an upper body, and rotates the upper
 * body to follow the aim. Walking and stopping set the same looping animation on both halves,
 * while drawing and releasing change only the upper half. Drawing detaches the upper body's parent
 * from its followed bone rotation so ArcherUpperBodyOrientation can set an absolute angle, and
 * releasing reattaches it. Each animation start is reported through OnAnimationLaunchedEvent with
 * its name and loop flag.
 */
using Spine.Unity;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Assertions;
using SimpleInputManager;

public class ArcherDualAnimation : MonoBehaviour
{
    // Attributes
    [SerializeField]
    private SkeletonAnimation spineLowerAnimation;
    [SerializeField]
    private SkeletonAnimation spineUpperAnimation;
    [SerializeField]
    private GameObject bodyUpper;

    private Vector3 upperBodyOrientationVector;
    private Vector3 upperBodyOrientation;
    private float upperBodyAngle;
    private Vector3 crossProductResult;
    private Vector3 startDragPoint;

    public float gapDueToTheHipMovement = -10f;

    // Events
    [HideInInspector]
    public UnityEvent OnRunAnimationEvent = new UnityEvent();
    [HideInInspector]
    public UnityEvent OnIdleAnimationEvent = new UnityEvent();
    [HideInInspector]
    public UnityEvent OnAimAnimationEvent = new UnityEvent();
    [HideInInspector]
    public UnityEvent OnFireAnimationEvent = new UnityEvent();
    [HideInInspector]
    public StringBoolUnityEvent OnAnimationLaunchedEvent = new StringBoolUnityEvent();

    // Public controller functions
    public void WalkBothPart()
    {
        // Track 0 is used on both skeletons, so this replaces whatever was playing there.
        spineLowerAnimation.state.SetAnimation(0, "run", true);
        spineUpperAnimation.state.SetAnimation(0, "run", true);
        OnAnimationLaunchedEvent.Invoke("run", true);
    }

    public void StopBothPart()
    {
        spineLowerAnimation.state.SetAnimation(0, "idle", true);
        spineUpperAnimation.state.SetAnimation(0, "idle", true);
        OnAnimationLaunchedEvent.Invoke("idle", true);
    }

    public void AnimationArcherDraw()
    {

        startDragPoint = InputManager.StartPos;
        // With bone rotation following switched off and the parent angle zeroed, the aim rotation
        // set later is not added to the animated bone rotation.
        bodyUpper.transform.parent.GetComponent<Spine.Unity.BoneFollower>().followBoneRotation = false;
        bodyUpper.transform.parent.localEulerAngles = Vector3.zero;

        spineUpperAnimation.state.SetAnimation(0, "aim", false);
        OnAnimationLaunchedEvent.Invoke("aim", false);
    }

    public void AnimationArcherRelease()
    {
        spineUpperAnimation.state.SetAnimation(0, "fire", false);
        OnAnimationLaunchedEvent.Invoke("fire", false);
        bodyUpper.transform.parent.GetComponent<Spine.Unity.BoneFollower>().followBoneRotation = true;
    }

    /// <summary>
    /// Clears only the z rotation and the vertical flip that ArcherUpperBodyOrientation sets, and
    /// keeps x and y.
    /// </summary>
    public void ResetBodyOrientation()
    {
        upperBodyOrientation = bodyUpper.transform.localEulerAngles;
        upperBodyOrientation.z = 0f;
        bodyUpper.transform.localEulerAngles = upperBodyOrientation;
        bodyUpper.GetComponent<SkeletonUtility>().skeletonRenderer.skeleton.FlipY = false;
    }

    public void ArcherUpperBodyOrientation(Vector3 arrowVector)
    {
        upperBodyOrientationVector = arrowVector;
        // Vector3.Angle is unsigned, from 0 to 180 degrees, and the cross-product test below
        // restores the sign. For (1, -1, 0) the angle is 45 and Cross(right, v).z is -1, giving
        // -45.
        upperBodyAngle = Vector3.Angle(Vector3.right, upperBodyOrientationVector);
        upperBodyOrientation = bodyUpper.transform.localEulerAngles;

        crossProductResult = Vector3.Cross(Vector3.right, upperBodyOrientationVector);
        if (crossProductResult.z < 0)
        {
            upperBodyAngle = -upperBodyAngle;
        }

        // Cross(up, v).z equals -v.x, so the skeleton is flipped vertically exactly when the aim
        // points left, where the z rotation passes ±90 degrees.
        crossProductResult = Vector3.Cross(Vector3.up, upperBodyOrientationVector);
        if (crossProductResult.z > 0)
        {
            bodyUpper.GetComponent<SkeletonUtility>().skeletonRenderer.skeleton.FlipY = true;
        }
        else
        {
            bodyUpper.GetComponent<SkeletonUtility>().skeletonRenderer.skeleton.FlipY = false;
        }

        upperBodyOrientation.z = upperBodyAngle;
        bodyUpper.transform.localEulerAngles = upperBodyOrientation;
    }
}

/// <summary>
/// UnityEvent subclass with fixed type arguments so the event can be serialized. It carries an
/// animation name and its loop flag.
/// </summary>
[Serializable]
public class StringBoolUnityEvent : UnityEvent<string, bool>
{ }
