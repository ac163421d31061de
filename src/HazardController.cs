/*
 * Routes whatever enters the hazard's trigger by the layer of the object that was hit. A
 * character's damage hit box is told this hazard damaged it, and an enemy projectile is handed to
 * its arrow or projectile controller. Awake subscribes to the event of the HazardWeaponCollision
 * found on this object or one of its children, so that component must exist there before Awake
 * runs.
 */
using UnityEngine;

public class HazardController : MonoBehaviour
{
    protected virtual void Awake()
    {
        GetComponentInChildren<HazardWeaponCollision>().OnHazardColliderTriggered.AddListener(OnHazardWeaponCollisionTriggered);
    }

    private void OnHazardWeaponCollisionTriggered(GameObject damagedObjectHitBox)
    {
        // Objects on any other layer are ignored. For projectiles, the controller is searched from
        // the hit collider upward, so a hit box placed on a child of the arrow still finds it.
        if (damagedObjectHitBox.layer == LayerMask.NameToLayer("CharacterBodyForDamage"))
        {
            CharacterTakeDamage characterToDamage = damagedObjectHitBox.GetComponent<CharacterTakeDamage>();
            if (characterToDamage != null)
            {
                characterToDamage.OnEnemyDamageCharacter(this.gameObject);
            }
        }
        else if (damagedObjectHitBox.layer == LayerMask.NameToLayer("EnemyProjectile"))
        {
            // arrows
            ArrowWeaponController arrow = damagedObjectHitBox.GetComponentInParent<ArrowWeaponController>();
            if (arrow != null)
            {
                arrow.OnContactWithHazard(this.gameObject);
            }
            else
            {
                // Arrows
                ArrowWeaponController flechette = damagedObjectHitBox.GetComponentInParent<ArrowWeaponController>();

                if (flechette != null)
                {
                    flechette.DestroyArrow();
                }
                else
                {
                    //Projectiles 
                    ProjectileWeaponController projectile = damagedObjectHitBox.GetComponentInParent<ProjectileWeaponController>();
                    // Reached when no ArrowWeaponController is on the hit box or any of its
                    // parents.
                    if (projectile != null)
                    {
                        projectile.DestroyProjectile();
                    }
                }
            }
        }
    }
}
