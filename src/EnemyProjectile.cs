using UnityEngine;
using UnityEngine.Events;
using Spine.Unity;

/// <summary>
/// Relays trigger hits of an enemy projectile to listeners as events, without acting on them
/// itself.
/// </summary>
public class EnemyProjectile : MonoBehaviour {
    // Variables
    [HideInInspector]
    public GameObjectUnityEvent OnCollisionWithVikingBodyTriggerEntered = new GameObjectUnityEvent();
    [HideInInspector]
    public UnityEvent OnCollisionWithVikingWeaponTriggerEntered = new UnityEvent();
    [HideInInspector]
    public UnityEvent OnAttackedByCharacterWeaponEvent = new UnityEvent();                              // This event should solely be fired by projectiles of the likes of spears, that are actually destroyed when Viking interacts with them

    private int characterBodyLayer;
    private int vikingProjectileLayer;

    void Start() {
        // Layer indices are cached once; NameToLayer returns -1 for an unknown name, which no
        // object layer matches.
        characterBodyLayer = LayerMask.NameToLayer("CharacterBodyForDamage");
        vikingProjectileLayer = LayerMask.NameToLayer("VikingProjectile");
    }

    // Detect viking's body
    void OnTriggerEnter2D(Collider2D Other) {
        if (Other.gameObject.layer == characterBodyLayer) {

            OnCollisionWithVikingBodyTriggerEntered.Invoke(Other.gameObject);
        }

        // Not an else branch: both checks run, so an object could fire both events only if the two
        // names map to one layer.
        if (Other.gameObject.layer == vikingProjectileLayer) {
            OnCollisionWithVikingWeaponTriggerEntered.Invoke();
        }
    }

    // Enemy attacked by Viking's weapon
    public void OnAttackedByCharacterWeapon() {
        OnAttackedByCharacterWeaponEvent.Invoke();
    }
}
