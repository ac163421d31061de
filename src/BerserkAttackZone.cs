/*
 * Forwards trigger contacts from enemy bodies and enemy projectiles, told apart by layer, to two
 * separate events.
 */
using UnityEngine;
using UnityEngine.Assertions;

public class BerserkAttackZone : MonoBehaviour
{
    private int enemyBodyLayer;
    private int enemyProjectileLayer;

    [HideInInspector]
    public GameObjectUnityEvent OnAttackZoneTriggerEnteredByEnemy = new GameObjectUnityEvent();
    [HideInInspector]
    public GameObjectUnityEvent OnAttackZoneTriggerEnteredByEnemyProjectile = new GameObjectUnityEvent();

    // Start is called before the first frame update
    void Start()
    {
        // Layers are looked up by name once, and a contact on any other layer raises nothing.
        enemyBodyLayer = LayerMask.NameToLayer("EnemyBodyForDamage");
        enemyProjectileLayer = LayerMask.NameToLayer("EnemyProjectile");
    }

    void OnTriggerEnter2D(Collider2D Other)
    {
        // An enemy body is checked before a projectile, so one contact raises at most one event.
        if (Other.gameObject.layer == enemyBodyLayer)
        {
            OnAttackZoneTriggerEnteredByEnemy.Invoke(Other.gameObject);
        }
        else if(Other.gameObject.layer == enemyProjectileLayer)
        {
            OnAttackZoneTriggerEnteredByEnemyProjectile.Invoke(Other.gameObject);
        }
    }
}
