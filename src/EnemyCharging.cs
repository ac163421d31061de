using UnityEngine;
using UnityEngine.Events;
using Spine.Unity;
using System;

/// <summary>
/// Analyses the position of the target then attack in its direction.
/// </summary>
public class EnemyCharging : MonoBehaviour
{
    /// <summary>
    /// Offset for the Y position that is assigned to the target position
    /// </summary>
    [SerializeField] private float targetPositionOffsetY;

    /// <summary>
    /// The speed.
    /// </summary>
    [SerializeField]
    private float speed = -1f;

    /// <summary>
    /// The smooth.
    /// </summary>
    [SerializeField]
    private float smooth = 2;

    /// <summary>
    /// The target.
    /// </summary>
    private Vector3 target;

    /// <summary>
    /// The lerp result.
    /// </summary>
    private Vector3 lerpResult;

    /// <summary>
    /// The skeleton.
    /// </summary>
    private SkeletonAnimation skeleton;

    private GameObject targetCharacterObject;

    /// <summary>
    /// The on enemy passed target event.
    /// </summary>
    [HideInInspector]
    public UnityEvent OnEnemyPassedTargetEvent = new UnityEvent();

    /// <summary>
    /// Gets or sets the target character object.
    /// </summary>
    /// <value>The target character object.</value>
    public GameObject TargetCharacterObject
    {
        get
        {
            return targetCharacterObject;
        }
        set
        {
            targetCharacterObject = value;
            if (targetCharacterObject != null)
            {
                // Needs a Collider2D on the target; a null target keeps the last target position.
                target = targetCharacterObject.GetComponent<Collider2D>().bounds.center;
                target.y += targetPositionOffsetY;
            }
        }
    }

    private void Start()
    {
        skeleton = transform.Find("Charset").GetComponent<SkeletonAnimation>();
    }

    private void OnDisable()
    {
        // Cleared so a pooled enemy does not keep chasing the old character when reused.
        TargetCharacterObject = null;
    }

    /// <summary>
    /// The Lerp will go toward the targeted character.
    /// If the enemy goes past the target, it will still go the extended line formed
    /// by the last direction it tool to where the said target previously was.
    /// </summary>
    public void MoveTowardTarget()
    {
        if (targetCharacterObject != null)
        {
            Vector3 vectorToTargetCharacter = targetCharacterObject.GetComponent<Collider2D>().bounds.center;
            target.x = vectorToTargetCharacter.x;
            // Math.Min keeps the target from rising, so the enemy can only descend toward the
            // character.
            target.y = Math.Min(vectorToTargetCharacter.y + targetPositionOffsetY, target.y);
            // While the target is still to the left, y is eased toward it and x advances at
            // constant speed; once passed, only x moves.
            if (target.x < transform.position.x)
            {
                // A bullet time coefficient of zero freezes both axes.
                lerpResult = Vector3.Lerp(transform.position, target, smooth * Time.deltaTime * GamePlayVariables.Instance.CurrentBulletTimeCoef);
                // With speed -1, WorldSpeed 5 and delta 0.02 at full time, x moves by -0.1 per
                // frame.
                lerpResult.x = transform.position.x 
                                + speed * GamePlayVariables.Instance.WorldSpeed 
                                * Time.deltaTime * GamePlayVariables.Instance.CurrentBulletTimeCoef;
                transform.position = lerpResult;
            }
            else
            {
                Vector3 newPosition = transform.position;
                newPosition.x += speed * GamePlayVariables.Instance.WorldSpeed
                                * Time.deltaTime * GamePlayVariables.Instance.CurrentBulletTimeCoef;
                transform.position = newPosition;
            }
        }
    }

    /// <summary>
    /// Plays the charging animation.
    /// </summary>
    public void PlayChargingAnimation()
    {
        // Looked up again here because this can run before Start.
        skeleton = transform.Find("Charset").GetComponent<SkeletonAnimation>();
        skeleton.state.SetAnimation(0, "attack", true);
    }
}
