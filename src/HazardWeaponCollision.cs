/*
 * Passes the game object of every 2D collider that enters this trigger to the listeners of
 * OnHazardColliderTriggered.
 */
using UnityEngine;

public class HazardWeaponCollision : ColliderManagementBehaviour
{
    [HideInInspector] public GameObjectUnityEvent OnHazardColliderTriggered = new GameObjectUnityEvent();

    void OnTriggerEnter2D(Collider2D Other)
    {
        OnHazardColliderTriggered.Invoke(Other.gameObject);
    }
}
