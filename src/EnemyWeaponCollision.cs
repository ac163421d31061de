using UnityEngine;

/// <summary>
/// Tries to detect if the player is in the range of an attack.
/// </summary>
public class EnemyWeaponCollision : ColliderManagementBehaviour
{
    private BoxCollider2D _collider;
    private Collider2D _detectedCollider;

    /// <summary>
    /// The on weapon collider triggered.
    /// </summary>
    [HideInInspector]
    public GameObjectUnityEvent OnWeaponColliderTriggered = new GameObjectUnityEvent();


    /// <summary>
    /// Informs the player's character that damage should be dealt to it.
    /// </summary>
    [HideInInspector]
    public GameObjectUnityEvent EnemyDamagePlayerEvent = new GameObjectUnityEvent();

    private void Start()
    {
        _collider = GetComponent<BoxCollider2D>();
    }

    void OnTriggerEnter2D(Collider2D Other)
    {
        // Only the player's hit box is kept, so another collider entering while the player stays
        // does not replace it; exits never clear it.
        if (Other.GetComponent<CharacterTakeDamage>() != null)
        {
            _detectedCollider = Other;
        }
        OnWeaponColliderTriggered.Invoke(Other.gameObject);
    }

    // ! Called by Spine Events on attack animation
    public void CheckIfPlayerInAttackRange()
    {
        // Re-checks contact on the hit frame so a player who left the box takes no damage.
        if (_detectedCollider != null && _collider.IsTouching(_detectedCollider))
        {
            EnemyDamagePlayerEvent.Invoke(_detectedCollider.gameObject);
        }
    }
}
