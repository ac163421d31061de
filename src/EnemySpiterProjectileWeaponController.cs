/*
 * Enemy projectile that explodes when it touches the character's body or weapon. Awake wires the
 * three events of the child detector. Destroying it only fires the Explode animation trigger; the
 * animation's OnExplosionFinish event then returns the object to the projectile pool, so removal
 * waits until the animation ends.
 */
using UnityEngine;

public class EnemySpiterProjectileWeaponController : ProjectileWeaponController
{
	#region Fields
	private EnemyProjectile projectileScript;
	private EnemySpiterProjectileCustomPhysic projectilePhysic;
	private SpriteRenderer projectileSpriteRenderer;

	private Animator _animator;
	#endregion Fields

	#region MonoBehaviour Callbacks
	private void Awake()
	{
		_animator = GetComponent<Animator>();
		projectileScript = GetComponentInChildren<EnemyProjectile>();
		projectilePhysic = GetComponentInChildren<EnemySpiterProjectileCustomPhysic>();
		projectileSpriteRenderer = GetComponentInChildren<SpriteRenderer>();
		projectileSpriteRenderer.sortingLayerName = "Projectiles Front";

		// A weapon collision and a weapon attack both lead to the same handler.
		projectileScript.OnCollisionWithVikingBodyTriggerEntered.AddListener(OnProjectileAttackCharacter);
		projectileScript.OnCollisionWithVikingWeaponTriggerEntered.AddListener(OnAttackedByCharacterWeapon);
		projectileScript.OnAttackedByCharacterWeaponEvent.AddListener(OnAttackedByCharacterWeapon);
	}
	#endregion MonoBehaviour Callbacks

	#region Events
	/// <summary>
	/// Damage is applied before the explosion starts. When the body lacks CharacterTakeDamage, the
	/// method throws and the projectile does not explode.
	/// </summary>
	private void OnProjectileAttackCharacter(GameObject attackedCharacter)
	{
		CharacterTakeDamage character = attackedCharacter.GetComponent<CharacterTakeDamage>();
		if (character != null)
		{
				character.OnEnemyDamageCharacter(gameObject);
		}
		else
		{
			throw new MissingComponentException("The character " + attackedCharacter.name + " misses the CharacterTakeDamage component");
		}
		DestroyProjectile();
	}

	private void OnAttackedByCharacterWeapon()
	{
		DestroyProjectile();
	}
	#endregion Events
	
	#region Animation Handler
	public void OnExplosionFinish()
	{
		PoolManager.Instance.ProjectilePool.PoolObject(gameObject);
	}
	#endregion Animation Handler

	#region Public Method
	/// <summary>
	/// Replaces the immediate pooling of the base class; the object stays in the scene until
	/// OnExplosionFinish runs.
	/// </summary>
	public override void DestroyProjectile()
	{
		_animator.SetTrigger("Explode");
	}
	#endregion Public Method
}
