/*
 * Drives a shield enemy's Spine animation cycle and toggles its collision components per state.
 * When downToUp or upToDown completes, outside the dead and attacking states, it loops the
 * matching idle and starts a 2-second coroutine that plays the opposite transition, so the shield
 * keeps cycling. State changes stop that coroutine before playing their own animation. Enabling
 * restarts the cycle from downToUp once Start has cached the animation state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;

public class ShieldMediumStateController : EnemyStateController
{
    // Variables
    private SkeletonAnimation _skeletonAnimation;
    private Spine.AnimationState _spineAnimationState;

    protected override void Start()
    {
        base.Start();
        _skeletonAnimation = transform.Find("Charset").GetComponent<SkeletonAnimation>();
        _spineAnimationState = _skeletonAnimation.state;
        // OnEnable skips its restart while _spineAnimationState is still null, which covers an
        // enable that comes before Start.
        _spineAnimationState.Complete += OnSpineComplete;
    }

    private void OnSpineComplete(Spine.TrackEntry entry)
    {
        // Completions from other animations, such as attack or death, end the cycle until a new
        // transition is played.
        if (currentState != EnemyStates.dead && currentState != EnemyStates.attacking) 
        {
            if (entry.animation.name == "downToUp")
            {
                _spineAnimationState.SetAnimation(0, "idle_up", true);
                StartCoroutine(DelayShieldMoveCoroutine(false));
            }
            else if (entry.animation.name == "upToDown")
            {
                _spineAnimationState.SetAnimation(0, "idle_down", true);
                StartCoroutine(DelayShieldMoveCoroutine(true));
            }
        }
    }

    protected override void ProcessNewStateChange(EnemyStates newState)
    {
        // All common state work needed previous to this derived class' lock/unlock logic has been processed
        // so we just do our component enabling/disabling here 
        EnemyAttack enemyAttackScript = GetComponent<EnemyAttack>();
        EnemyOnDamage enemyOnDamage = GetComponent<EnemyOnDamage>();
        EnemyWeaponCollision enemyWeaponCollision = GetComponentInChildren<EnemyWeaponCollision>();
        switch (newState)
        {
            case EnemyStates.stopped :
                enemyWeaponCollision.enabled = true;
                foreach(EnemyBodyTakeDamage bodyCollider in enemyBodyTakeDamageList)
                {
                    bodyCollider.enabled = true;
                }
                if(_spineAnimationState != null)
                {
                    StopAllCoroutines();
                    // Stopped lowers the shield, and the completion handler then resumes the
                    // cycle.
                    _spineAnimationState.SetAnimation(0, "upToDown", false);
                }
                break;

            case EnemyStates.attacking :
                StopAllCoroutines();
                enemyAttackScript.PlayAttackAnimation();
                break;

            case EnemyStates.damaged:
                StopAllCoroutines();
                enemyOnDamage.PlayDamagedAnimation();
                // Only the weapon collider is disabled here; body colliders keep taking damage.
                enemyWeaponCollision.enabled = false;
                break;

            case EnemyStates.dead :
                StopAllCoroutines();
                enemyWeaponCollision.enabled = false;
                foreach(EnemyBodyTakeDamage bodyCollider in enemyBodyTakeDamageList)
                {
                    bodyCollider.enabled = false;
                }
                this.enemyOnDamage.PlayDeathAnimation(); 
                break;           
        }
    }

    // Coroutine waits to move the shield Up or Down
    IEnumerator DelayShieldMoveCoroutine(bool moveToUp)
    {
        // The wait counts plain Time.deltaTime, without the bullet-time coefficient used
        // elsewhere.
        float timer = 2f;
        while (timer > 0)
        {
            timer -= Time.deltaTime;
            yield return 0;
        }
        if (moveToUp)
        {
            _spineAnimationState.SetAnimation(0, "downToUp", false);
        }
        else
        {
            _spineAnimationState.SetAnimation(0, "upToDown", false);
        }
    }

    // Fire up shield on enabled
    protected override void OnEnable()
    {
        base.OnEnable();
        if (_spineAnimationState != null)
        {
            StopAllCoroutines();
            _spineAnimationState.SetAnimation(0, "downToUp", false);
        }
    }
}
