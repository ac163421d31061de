using Spine;
using Spine.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Listens for event trigger points on-board of an enemy's general characteristics.
/// </summary>
[RequireComponent(typeof(EnemyOnDamage))]
[RequireComponent(typeof(HitPoints))]
public class EnemyStateController : MonoBehaviour
{
    /// <summary>
    /// The enemy states.
    /// </summary>
    public enum EnemyStates
    {
        no_state,
        stopped,
        attacking,
        damaged,
        dead,
        charging,
        spitting,
        flying,
        _stateCount
    }

    /// <summary>
    /// The previous state.
    /// </summary>
    protected EnemyStates previousState;

    /// <summary>
    /// The current state.
    /// </summary>
    protected EnemyStates currentState;

    protected PoolableObject poolableObjectScript;

    /// <summary>
    /// Custom colliders for damage if enemy is not a fly.
    /// </summary>
    protected List<EnemyBodyTakeDamage> enemyBodyTakeDamageList;

    /// <summary>
    /// The enemy hit points script.
    /// </summary>
    protected HitPoints enemyHitPointsScript;

    /// <summary>
    /// The enemy on damage script.
    /// </summary>
    protected EnemyOnDamage enemyOnDamage;

    /// <summary>
    /// The skeleton.
    /// </summary>
    protected SkeletonAnimation skeleton;

    /// <summary>
    /// Set in Start; until then InitState and the stopped state leave the skeleton untouched.
    /// </summary>
    protected bool skeletonIsInitialized;

    /// <summary>
    /// The enemy weapon collision script.
    /// </summary>
    protected EnemyWeaponCollision enemyWeaponCollisionScript;

    /// <summary>
    /// The enemy body collision script.
    /// </summary>
    protected EnemyBodyCollision enemyBodyCollisionScript;

    /// <summary>
    /// Cosmetic taunt.
    /// </summary>
    protected EnemyTauntRandom tauntRandomScript;

    /// <summary>
    /// The on enemy dead register event.
    /// </summary>
    [HideInInspector]
    public GameObjectUnityEvent OnEnemyDeadRegisterEvent = new GameObjectUnityEvent();

    /// <summary>
    /// The on scoring for enemy killed event.
    /// </summary>
    [HideInInspector]
    public ActionScoringUnityEvent OnScoringForEnemyKilledEvent = new ActionScoringUnityEvent();

    /// <summary>
    /// Specify the state at the beginning.
    /// </summary>
    public void InitState()
    {
        // On first enable Start has not run yet, so the time scale is only reset on reuse.
        if (skeletonIsInitialized)
        {
            skeleton.timeScale = 1;
        }
        
        // Cleared first so the move to stopped is never dropped as a repeat of the current state.
        previousState = EnemyStates.no_state;
        currentState = EnemyStates.no_state;

        TryStateChange(EnemyStates.stopped);

        if (enemyWeaponCollisionScript != null)
        {
            enemyWeaponCollisionScript.enabled = true;
        }

        foreach(EnemyBodyTakeDamage bodyCollider in enemyBodyTakeDamageList)
        {
            bodyCollider.enabled = true;
        }

        if (tauntRandomScript != null)
        {
            tauntRandomScript.enabled = true;
        }
    }

    /// <summary>
    /// Sets a new state or try to do so if it is not allowed.
    /// </summary>
    /// <param name="newState">New state.</param>
    public void TryStateChange(EnemyStates newState)
    {
        // Repeating a state is ignored, except damaged, so each hit restarts the damage animation.
        if (newState != EnemyStates.damaged && newState == currentState)
        {
            return;
        }

        if (CheckIfAbortOnStateCondition(newState))
        {
            return;
        }

        if (!CheckForValidStatePair(newState))
        {
            return;
        }

        // Side effects run before the state fields change, so overrides still see the old state in
        // currentState.
        ProcessNewStateChange(newState);
        // A repeated damaged keeps the state from before the first hit, to return to it.
        if (newState != currentState)
        {
            previousState = currentState;
        }
        currentState = newState;
    }

    protected virtual void OnEnable()
    {
        InitState();
    }

    protected virtual void OnDisable()
    {
    }

    protected virtual void Start()
    {
        skeletonIsInitialized = true;
    }

    protected virtual void Awake()
    {
        // Awake wires all listeners once; OnEnable then resets the state each time the pooled
        // enemy is reused.
        enemyOnDamage = GetComponent<EnemyOnDamage>();
        enemyWeaponCollisionScript = GetComponentInChildren<EnemyWeaponCollision>();
        enemyBodyCollisionScript = GetComponentInChildren<EnemyBodyCollision>();
        tauntRandomScript = GetComponentInChildren<EnemyTauntRandom>();

        skeleton = transform.Find("Charset").GetComponent<SkeletonAnimation>();

        if (enemyWeaponCollisionScript)
        {
            enemyWeaponCollisionScript.OnWeaponColliderTriggered.AddListener(OnEnemyWeaponCollisionTriggered);
            enemyWeaponCollisionScript.EnemyDamagePlayerEvent.AddListener(EnemyDamagePlayer);
        }

        if (enemyBodyCollisionScript)
        {
            enemyBodyCollisionScript.OnPlayerTouchEnemyBodyEvent.AddListener(LaunchAttackAndDamageInstantOnPlayer);
        }

        // Requires an EnemyAttack on the same object, or Awake throws.
        GetComponent<EnemyAttack>().OnAttackAnimationEnded.AddListener(OnAttackAnimationEnded);

        // Every weak point collider in the children reports into the same handlers.
        enemyBodyTakeDamageList = new List<EnemyBodyTakeDamage>(GetComponentsInChildren<EnemyBodyTakeDamage>());
        foreach(EnemyBodyTakeDamage bodyCollider in enemyBodyTakeDamageList)
        {
            bodyCollider.OnDamageTakenColliderTriggered.AddListener(OnDamageTaken);
            bodyCollider.OnBottomDeathColliderTriggered.AddListener(OnEnemyDeathByFalling);
        }

        enemyHitPointsScript = GetComponent<HitPoints>();
        enemyHitPointsScript.OnHitPointsReachedZero.AddListener(LaunchScoreEvent);

        enemyOnDamage.OnDamageAnimationEnded.AddListener(OnDamageAnimationEnded);
        enemyOnDamage.OnDeathAnimationEnded.AddListener(PoolEnemyOnDeathAnimationEnded);

        poolableObjectScript = GetComponent<PoolableObject>();
        poolableObjectScript.OnObjectPooledEvent.AddListener(OnObjectPooled);
    }

    /// <summary>
    /// State behaviour runs in LateUpdate, after the Update of the other components.
    /// </summary>
    private void LateUpdate()
    {
        OnStateCycle();
    }

    private void LaunchScoreEvent(ScoringModel.ActionScoringData actionData)
    {
        OnScoringForEnemyKilledEvent.Invoke(actionData);
    }

    /// <summary>
    /// Behavior attached to the current state.
    /// </summary>
    protected virtual void OnStateCycle()
    {
        switch (currentState)
        {
            case EnemyStates.stopped:
                // Do nothing here
                break;

            case EnemyStates.attacking:
                // Enemy stops while attacking
                break;

            case EnemyStates.damaged:
                // Do nothing here
                break;

            case EnemyStates.dead:
                break;
        }
    }

    /// <summary>
    /// States like dead should not transitions
    /// </summary>
    /// <returns><c>true</c>, if current state has a valid state transition, <c>false</c> otherwise.</returns>
    /// <param name="newState">New state.</param>
    protected virtual bool CheckForValidStatePair(EnemyStates newState)
    {
        // Base rule: nothing but dead can follow dead; dead itself is always allowed.
        bool valid = true;
        switch (newState)
        {
            case EnemyStates.stopped:
                if (currentState == EnemyStates.dead)
                {
                    valid = false;
                }
                break;

            case EnemyStates.attacking:
                if (currentState == EnemyStates.dead)
                {
                    valid = false;
                }
                break;

            case EnemyStates.damaged:
                if (currentState == EnemyStates.dead)
                {
                    valid = false;
                }
                break;

            case EnemyStates.dead:
                break;
        }

        return valid;
    }

    /// <summary>
    /// Prevents change depending on conditions.
    /// </summary>
    /// <returns><c>true</c>, if on state condition was checked, <c>false</c> otherwise.</returns>
    /// <param name="newState">New state.</param>
    protected virtual bool CheckIfAbortOnStateCondition(EnemyStates newState)
    {
        return false;
    }

    /// <summary>
    /// Behaviors of the new state.
    /// </summary>
    /// <param name="newState">New state.</param>
    protected virtual void ProcessNewStateChange(EnemyStates newState)
    {
        // Requires EnemyAttack; looked up on every transition.
        EnemyAttack attackScript = GetComponent<EnemyAttack>();

        switch (newState)
        {
            case EnemyStates.stopped:

                if (skeletonIsInitialized)
                {
                    skeleton.state.SetAnimation(0, "idle", true);
                }

                if (enemyWeaponCollisionScript != null)
                {
                    enemyWeaponCollisionScript.enabled = true;
                }

                if (enemyBodyCollisionScript != null)
                {
                    enemyBodyCollisionScript.enabled = true;
                }

                foreach (EnemyBodyTakeDamage bodyCollider in enemyBodyTakeDamageList)
                {
                    bodyCollider.enabled = true;
                }

                break;

            // Taunts are disabled here and only re-enabled by InitState, not by stopped.
            case EnemyStates.attacking:
                if (tauntRandomScript != null)
                {
                    tauntRandomScript.enabled = false;
                }

                attackScript.PlayAttackAnimation();
                break;

            case EnemyStates.damaged:
                if (tauntRandomScript != null)
                {
                    tauntRandomScript.enabled = false;
                }

                enemyOnDamage.PlayDamagedAnimation();
                if (enemyWeaponCollisionScript != null)
                {
                    enemyWeaponCollisionScript.enabled = false;
                }

                break;

            case EnemyStates.dead:
                if (tauntRandomScript != null)
                {
                    tauntRandomScript.enabled = false;
                }

                if (enemyWeaponCollisionScript != null)
                {
                    enemyWeaponCollisionScript.enabled = false;
                }

                if (enemyBodyCollisionScript != null)
                {
                    enemyBodyCollisionScript.enabled = false;
                }

                foreach (EnemyBodyTakeDamage bodyCollider in enemyBodyTakeDamageList)
                {
                    bodyCollider.enabled = false;
                }

                enemyOnDamage.PlayDeathAnimation();
                break;
        }
    }

    /// <summary>
    /// Resets to default state.
    /// </summary>
    protected void ResetToDefaultState()
    {
        // Cleared without side effects, so the next InitState starts from a clean slate.
        previousState = EnemyStates.no_state;
        currentState = EnemyStates.no_state;
    }
    
    private void OnEnemyWeaponCollisionTriggered(GameObject damagedCharacterHitBox)
    {
        TryStateChange(EnemyStates.attacking);
    }

    private void LaunchAttackAndDamageInstantOnPlayer(GameObject damagedCharacterHitBox)
    {
        // Damage is dealt only if the attack was accepted, so a dead enemy never hurts on touch.
        TryStateChange(EnemyStates.attacking);

        if (currentState == EnemyStates.attacking)
        {
            CharacterTakeDamage characterTakeDamage = damagedCharacterHitBox.GetComponent<CharacterTakeDamage>();
            if (characterTakeDamage != null)
            {
                characterTakeDamage.OnEnemyDamageCharacter(gameObject);
            }
        }
    }

    private void EnemyDamagePlayer( GameObject damagedCharacterHitBox )
    {
        // Called on the Spine hit frame; damage counts only while still attacking, so a hit that
        // interrupts the attack cancels it.
        if (currentState == EnemyStates.attacking)
        {
            CharacterTakeDamage characterTakeDamage = damagedCharacterHitBox.GetComponent<CharacterTakeDamage>();
            if (characterTakeDamage != null)
            {
                characterTakeDamage.OnEnemyDamageCharacter(gameObject);
            }
        }
    }

    private void OnAttackAnimationEnded()
    {
        TryStateChange(EnemyStates.stopped);
    }

    /// <summary>
    /// Applies the damage taken and changes to the damaged or dead state.
    /// </summary>
    /// <param name="damage">Damage.</param>
    /// <param name="actionScoringData">Action scoring data.</param>
    protected void OnDamageTaken(int damage, ScoringModel.ActionScoringData actionScoringData)
    {
        enemyHitPointsScript.TakeDamage(damage, actionScoringData);

        // Hit points are read after damage, so zero or less goes to dead, anything above goes to
        // damaged.
        if (enemyHitPointsScript.RemainingHitPoints <= 0)
        {
            TryStateChange(EnemyStates.dead);
        }
        else
        {
            TryStateChange(EnemyStates.damaged);
        }
    }

    protected void OnEnemyDeathByFalling()
    {
        TryStateChange(EnemyStates.dead);
    }

    protected void OnDamageAnimationEnded()
    {
        if (currentState == EnemyStates.damaged)
        {
            // BigGuard always returns to stopped; others return to the state before damage, also
            // after repeated hits.
            if (poolableObjectScript.PrefabType == PoolableObject.Types.Enemy_BigGuard)
            {
                TryStateChange(EnemyStates.stopped);
            }
            else
            {
                TryStateChange(previousState);
            }
        }
    }

    protected void PoolEnemyOnDeathAnimationEnded()
    {
        OnEnemyDeadRegisterEvent.Invoke(gameObject);
    }

    protected virtual void OnObjectPooled()
    {
        ResetToDefaultState();
    }
}
