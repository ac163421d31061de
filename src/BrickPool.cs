/*
 * Pool for world bricks that limits type lookups to prefabs whose WorldBrickDefinition allows
 * instantiation.
 */
using System.Collections.Generic;
using UnityEngine;

public class BrickPool : AbstractObjectPool
{
	#region Protected Methods

	protected override string GetPoolContainerObjectName()
	{
		return "BrickPool";
	}

	/// <summary>
	/// Returns the indices in objectPrefabs whose type matches and whose definition has
	/// CanBeInstantiated set, or an empty list. Every prefab needs a WorldBrickDefinition.
	/// </summary>
	protected override List<int> GetObjectTypeMatchingIndicesInPool(PoolableObject.Types poolableObjectType)
	{
		List<int> matchingObjectTypeIndicesInPool = new List<int>();

		for (int i = 0; i < objectPrefabs.Length; i++)
		{
			PoolableObject objectInPool = objectPrefabs[i];
			var worldBrickDefScript = objectInPool.GetComponent<WorldBrickDefinition>();

			if (objectInPool.PrefabType == poolableObjectType && worldBrickDefScript.CanBeInstantiated)
			{
				matchingObjectTypeIndicesInPool.Add(i);
			}
		}

		return matchingObjectTypeIndicesInPool;
	}

	#endregion Protected Methods
}
