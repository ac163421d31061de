/*
 * Character state controller for a berserker that attacks enemies and enemy projectiles entering
 * its attack zone. Contacts reported by the BerserkAttackZone request the berserker_attacking
 * state, and damage is applied only if that state holds afterwards. The validity rules allow the
 * attack only from falling and block damage and death while attacking. Entering the attack plays
 * its animation and sound.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Assertions;

public class BerserkerCharacterStateController : GenericCharacterStateController
{
    protected override void Start()
    {
        base.Start();
        // The zone is searched on this object and its children, and listeners are attached after
        // base.Start.
        BerserkAttackZone tmpBerserkAttackZone = GetComponentInChildren<BerserkAttackZone>();
        tmpBerserkAttackZone.OnAttackZoneTriggerEnteredByEnemy.AddListener(OnBerserkerAttackEnemy);
        tmpBerserkAttackZone.OnAttackZoneTriggerEnteredByEnemyProjectile.AddListener(OnBerserkerAttackEnemyProjectile);
    }

    // Overide the base func.
    protected override CharacterStates RedirectNewStateIfNeeded(CharacterStates newState)
    {
        return base.RedirectNewStateIfNeeded(newState);
    }

    // Overide the base func.
    protected override void OnStateCycle()
    {
        base.OnStateCycle();
    }

    // Overide the base func.
    protected override bool CheckForValidStatePair(CharacterStates newState)
    {
        // These rules only narrow what the base allows: berserker_attacking is valid only from
        // falling, and damaged and dying are refused while attacking.
        bool isValid = base.CheckForValidStatePair(newState);
        if (isValid)
        {
            switch(newState)
            {
                case CharacterStates.damaged:
                    if(currentState == CharacterStates.berserker_attacking)
                    {
                        isValid = false;
                    }
                    break;

                case CharacterStates.berserker_attacking:
                    if(currentState != CharacterStates.falling)
                    {
                        isValid = false;
                    }
                    break;

                case CharacterStates.dying:
                    if (currentState == CharacterStates.berserker_attacking)
                    {
                        isValid = false;
                    }
                    break;

            }
        }
        
        return isValid;
    }

    // Overide the base func.
    protected override bool CheckIfAbortOnStateCondition(CharacterStates newState)
    {
        return base.CheckIfAbortOnStateCondition(newState);
    }

    override protected void ProcessNewStateChange(CharacterStates newState)
    {
        base.ProcessNewStateChange(newState);

        BerserkAttack tmpAttack = GetComponent<BerserkAttack>();
        CharacterAudioPlayer tmpAudioPlayer = GetComponentInChildren<CharacterAudioPlayer>();

        switch (newState)
        {
            case CharacterStates.berserker_attacking:
                tmpAttack.PlayAttackAnimation();
                tmpAudioPlayer.PlayAttackSound();
                break;
        }

    }

    protected void OnBerserkerAttackEnemy(GameObject attackedEnemy)
    {
        // The check below reads the resulting state rather than a return value. A contact while
        // already attacking is refused as a transition, because the current state is not falling,
        // but it still deals damage because the state remains berserker_attacking. A contact while
        // grounded does nothing.
        TryStateChange(CharacterStates.berserker_attacking);
        if(currentState == CharacterStates.berserker_attacking)
        {
            EnemyBodyTakeDamage tmpScriptTakeDamage = attackedEnemy.GetComponent<EnemyBodyTakeDamage>();
            if (tmpScriptTakeDamage != null)
            {
                tmpScriptTakeDamage.OnEnemyDamagedByCharacter(null);
            }
        }
    }

    protected void OnBerserkerAttackEnemyProjectile(GameObject attackedProjectile)
    {
        // Same rule as for enemies: the projectile is told it was hit only while the attack state
        // holds after the request.
        TryStateChange(CharacterStates.berserker_attacking);
        if (currentState == CharacterStates.berserker_attacking)
        {
            EnemyProjectile tmpScriptEnemyProjectile = attackedProjectile.GetComponent<EnemyProjectile>();
            if (tmpScriptEnemyProjectile != null)
            {
                tmpScriptEnemyProjectile.OnAttackedByCharacterWeapon();
            }
        }
    }
}
