/*
 * Object pool for projectiles, kept under a container named ProjectilePool.
 */
using UnityEngine;

public class ProjectilePool : AbstractObjectPool
{
	#region Private Methods
	protected override string GetPoolContainerObjectName()
	{
		return "ProjectilePool";
	}
	#endregion Private Methods
}
