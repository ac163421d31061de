/*
 * Base projectile whose DestroyProjectile returns the object to the projectile pool; subclasses
 * can override this to delay removal.
 */
using UnityEngine;

public class ProjectileWeaponController : MonoBehaviour
{

	#region Constructor
	#endregion Constructor

	#region Public methods
	public virtual void DestroyProjectile()
	{
		PoolManager.Instance.ProjectilePool.PoolObject(gameObject);
	}
	#endregion Public methods
}
