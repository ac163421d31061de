using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Handles the damages dealt to the enemy by the character.
/// </summary>
[RequireComponent(typeof(EnemyWeakPointScore))]
public class EnemyBodyTakeDamage : ColliderManagementBehaviour
{
    private EnemyWeakPointScore enemyWeakPointScoreScript;

    /// <summary>
    /// The on damage taken on the body.
    /// </summary>
    [HideInInspector]
    public IntActionScoringUnityEvent OnDamageTakenColliderTriggered
        = new IntActionScoringUnityEvent();

    /// <summary>
    /// The on bottom death collider triggered.
    /// </summary>
    [HideInInspector]
    public UnityEvent OnBottomDeathColliderTriggered = new UnityEvent();

    private void Awake()
    {
        enemyWeakPointScoreScript = GetComponent<EnemyWeakPointScore>();
    }

    /// <summary>
    /// Raises the enemy damaged by character event.
    /// </summary>
    public void OnEnemyDamagedByCharacter(ScoringModel.ActionScoringData actionScoringData = null)
    {
        // A null scoring data still forwards the damage, only the score and coin fields are
        // skipped.
        if (actionScoringData != null)
        {
            actionScoringData.basePoints = enemyWeakPointScoreScript.basePoints;
            actionScoringData.coin = enemyWeakPointScoreScript.coin;

            if (GamePlayVariables.Instance.CoinDoublerActive)
            {
                // Doubled from the base value, so with coin 1 the player gets 2.
                actionScoringData.coin = enemyWeakPointScoreScript.coin * 2;
            }
            actionScoringData.baseActionLabel = enemyWeakPointScoreScript.weakPointLabel;
            if (enemyWeakPointScoreScript.headHitBox)
            {
                // Appended after the weak point label, so a label of "Back " gives "Back Head ".
                actionScoringData.baseActionLabel += "Head ";
            }
        }
        OnDamageTakenColliderTriggered.Invoke(enemyWeakPointScoreScript.damageMultiplier, actionScoringData);
    }

    /// <summary>
    /// Raises the enemy suicide event when falling out of the level.
    /// </summary>
    public void OnEnemyFellToDeath()
    {
        OnBottomDeathColliderTriggered.Invoke();
    }

}
