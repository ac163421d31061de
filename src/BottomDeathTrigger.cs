/*
 * Passes character and enemy bodies that enter this trigger, told apart by layer, to the
 * WorldStateController on this object or a parent. Other layers are ignored.
 */
using UnityEngine;

public class BottomDeathTrigger : MonoBehaviour
{
    private WorldStateController worldStateScript;

    private int characterBodyLayer;
    private int enemyBodyLayer; // used for taking damage

    private void Start()
    {
        characterBodyLayer = LayerMask.NameToLayer("CharacterBodyForDamage");
        enemyBodyLayer = LayerMask.NameToLayer("EnemyBodyForDamage");
        // Resolved once here, and both trigger branches call into it.
        worldStateScript = GetComponentInParent<WorldStateController>();
    }

    private void OnTriggerEnter2D(Collider2D Other)
    {
        if (Other.gameObject.layer == characterBodyLayer)
        {
            worldStateScript.OnCharacterTriggeredBottomDeathCollider(Other.gameObject);
        }
        else if(Other.gameObject.layer == enemyBodyLayer)
        {
            worldStateScript.OnEnemyTriggeredBottomDeathCollider(Other.gameObject);
        }
    }
}
