/*
 * Raises listener events from this trigger: the enter event only for colliders on the
 * character-body layer, the stop event on every exit, whatever the layer.
 */
using UnityEngine;

public class EnemyAgroDetectionArea : ColliderManagementBehaviour
{
    private int characterBodyLayer;

    [HideInInspector]
    public GameObjectUnityEvent OnEnemyAgroTriggeredEvent = new GameObjectUnityEvent();

    [HideInInspector]
    public GameObjectUnityEvent OnEnemyAgroStoppedEvent = new GameObjectUnityEvent();

    private void Start()
    {
        // NameToLayer gives -1 for an unknown name, and then no enter matches.
        characterBodyLayer = LayerMask.NameToLayer("CharacterBodyForDamage");
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == characterBodyLayer)
        {
            OnEnemyAgroTriggeredEvent.Invoke(other.gameObject);
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        OnEnemyAgroStoppedEvent.Invoke(other.gameObject);
    }
}
