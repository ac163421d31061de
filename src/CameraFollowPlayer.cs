/*
 * Eases the camera each LateUpdate toward cameraTarget. With a target object, that point is
 * rebuilt from the object's position plus GamePlayVariables offsets; without one, the last point
 * is kept. Height follows lastLandedPos, which ResetTargetLandedPosition sets, unless the object
 * falls clearly below it. MoveToTheSky raises the point, drops the target and turns following on.
 */
using UnityEngine;

public class CameraFollowPlayer : MonoBehaviour {

    public bool CameraFollowingActive = false;
    public GameObject CameraTargetToFollow = null;
    [HideInInspector]
    public float lastLandedPos = 0.8330479f;

    private Vector3 cameraTarget;
    private Vector3 lerpResult;
    private float lerpSmoothForTargetFollowing;
    private float lerpSmoothForOtherMove;
    private bool islastLandedPosSet = false;

    // Use this for initialization
    void Start () {
        SetSmoothValue(GamePlayVariables.Instance.defaultLerpSmoothForTargetFollowing);
        lerpSmoothForOtherMove = GamePlayVariables.Instance.defaultLerpSmoothForOtherMove;
    }

    public void SetSmoothValue(float NewSmoothValue)
    {
        lerpSmoothForTargetFollowing = NewSmoothValue;
    }

    // Update is called once per frame
    void LateUpdate ()
    {
        if (CameraTargetToFollow != null) // That's where the camera will be in charge of a character in the next scene.
        {
            SetCameraTarget();
            if (CameraFollowingActive)
            {
                // Lerp moves smooth × deltaTime of the remaining distance each frame, capped at 1;
                // for example, smoothing 5 at 0.02 s covers 10% per frame.
                lerpResult = Vector3.Lerp(transform.position, cameraTarget, lerpSmoothForTargetFollowing * Time.deltaTime);
                transform.position = lerpResult;
            }
        }
        else // That's where the camera will be in charge of the clouds.
        { 
            // Without a target, cameraTarget is not recomputed, so the camera eases toward the
            // last point, including any MoveToTheSky raise, at the other-move rate.
            if (CameraFollowingActive)
            {
                lerpResult = Vector3.Lerp(transform.position, cameraTarget, lerpSmoothForOtherMove * Time.deltaTime);
                transform.position = lerpResult;
            }
        }
    }

    void SetCameraTarget()
    {        
        if (CameraTargetToFollow != null)
        {
            cameraTarget = CameraTargetToFollow.transform.position;
            cameraTarget.x = CameraTargetToFollow.transform.position.x + GamePlayVariables.Instance.offsetFromCenter.x;
            cameraTarget.z = CameraTargetToFollow.transform.position.z + GamePlayVariables.Instance.offsetFromCenter.z;
            // Falling more than 0.1 below the landing height makes the camera track the object
            // down, pulled lower by downMovementForce; otherwise height stays pinned to the
            // landing height.
            if (CameraTargetToFollow.transform.position.y < lastLandedPos - 0.1f)
            {
                cameraTarget.y = CameraTargetToFollow.transform.position.y + GamePlayVariables.Instance.offsetFromCenter.y - GamePlayVariables.Instance.downMovementForce;
            }            
            else
            {
                float heightToUse = lastLandedPos;
                // Landings below minHeightToMoveCameraUp use the same base height that
                // lastLandedPos starts with.
                if (lastLandedPos < GamePlayVariables.Instance.minHeightToMoveCameraUp)
                {
                    heightToUse = 0.8330479f;
                }
                else
                {
                    heightToUse = lastLandedPos;
                }
                cameraTarget.y =  heightToUse + GamePlayVariables.Instance.offsetFromCenter.y;
            }

            cameraTarget.y = Mathf.Max(GamePlayVariables.Instance.offsetFromCenter.y, cameraTarget.y);
        }
    }

    public void ResetTargetLandedPosition()
    {
        lastLandedPos = CameraTargetToFollow.transform.position.y;
    }

    public void MoveToTheSky()
    {
        cameraTarget.y += GamePlayVariables.Instance.moveToSkyDelta.y;
        CameraTargetToFollow = null;
        CameraFollowingActive = true;
    }
    
}
