using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Handles the collision between the player and the enemy.
/// </summary>
public class EnemyBodyCollision : ColliderManagementBehaviour
{
    /// <summary>
    /// The on player touch enemy body event.
    /// </summary>
    [HideInInspector]
    public GameObjectUnityEvent OnPlayerTouchEnemyBodyEvent = new GameObjectUnityEvent();

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.GetComponent<CharacterTakeDamage>())
        {
            OnPlayerTouchEnemyBodyEvent.Invoke(col.gameObject);
        }
    }
}
