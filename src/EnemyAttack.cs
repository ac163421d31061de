using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Indicates to an enemy to attack and determines which animation should in the state machine context.
/// </summary>
public class EnemyAttack : MonoBehaviour
{
    private SkeletonAnimation skeleton;
    private EnemyWeaponCollision _weaponScript;

    /// <summary>
    /// The on attack animation ended.
    /// </summary>
    [HideInInspector]
    public UnityEvent OnAttackAnimationEnded = new UnityEvent();

    private void Start()
    {
        _weaponScript = GetComponentInChildren<EnemyWeaponCollision>();

        skeleton = transform.Find("Charset").GetComponent<SkeletonAnimation>();
        // Spine callbacks are subscribed once and never removed, so this relies on the component
        // living as long as its skeleton.
        skeleton.state.Complete += OnSpineComplete;
        skeleton.state.Event += HandleEvent;
    }

    private void OnSpineComplete(TrackEntry entry)
    {
        if (entry.Animation.Name == "attack")
        {
            EndAttackAnimation();
        }
    }

    private void HandleEvent(TrackEntry entry, Spine.Event e)
    {
        // Spine can fire events on an inactive pooled enemy; the hierarchy check keeps those from
        // dealing damage.
        if (e.Data.Name == "Hit" && gameObject.activeInHierarchy)
        {
            _weaponScript.CheckIfPlayerInAttackRange();
        }
    }

    /// <summary>
    /// Track 0 without looping, so Complete fires once and ends the attack.
    /// </summary>
    public virtual void PlayAttackAnimation()
    {
        skeleton.state.SetAnimation(0, "attack", false);
    }

    private void EndAttackAnimation()
    {
        OnAttackAnimationEnded.Invoke();
    }
}
