using Spine.Unity;
using UnityEngine;

/// <summary>
/// Launches the animation for a bird and applies forward movement.
/// </summary>
public class EnemyFlying : MonoBehaviour
{
    private SkeletonAnimation skeleton;

    /// <summary>
    /// The speed factor for the bird to go forward.
    /// </summary>
    [SerializeField]
    private float _speed = 1f;

    public float speed
    {
        get
        {
            return _speed;
        }
    }

    private void Start()
    {
        skeleton = transform.Find("Charset").GetComponent<SkeletonAnimation>();
    }

    /// <summary>
    /// The bird moves forward at a certain speed.
    /// </summary>
    public void MoveForward()
    {
        Vector3 newPosition = transform.position;
        // With speed 1 and delta 0.02 at full time, x decreases by 0.02; bullet time of zero stops
        // it.
        newPosition.x += Vector3.left.x * speed * Time.deltaTime * GamePlayVariables.Instance.CurrentBulletTimeCoef;

        transform.position = newPosition;
    }

    /// <summary>
    /// Idle wing flapping mecanism.
    /// </summary>
    public void PlayFlyingAnimation()
    {
        // Skeleton is null before Start, so an early call plays nothing.
        if (skeleton != null)
        {
            skeleton.state.SetAnimation(0, "idle", true);
        }
    }
}
