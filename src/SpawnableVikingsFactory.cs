/*
 * Hands out vikings from the shared viking pool for a spawn point and returns them to it.
 */
using UnityEngine;

public class SpawnableVikingsFactory : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}

	/// <summary>
	/// Spawn new element depending on spawn parameters
	/// </summary>
	/// <param name="spawnPointParameters"></param>
	/// <returns></returns>
	public GameObject SpawnNewViking(WorldBrickSpawnVikingParameters spawnPointParameters, PoolableObject.Types[] currentVikings)
	{
		GameObject newViking = null;
		// Prefabs are tried in list order and the first whose type is not in currentVikings is
		// taken, so the pick is not random; the result is null if every type is excluded or the
		// list is empty.
		for (int i=0; i< spawnPointParameters.SpawnableVikingsPrefabs.Length && newViking == null; i++)
		{
			PoolableObject prefab = spawnPointParameters.SpawnableVikingsPrefabs [i];
			bool excludePrefab = false;
			for(int j=0; j<currentVikings.Length && !excludePrefab; j++) {
				if (currentVikings [j] == prefab.PrefabType)
					excludePrefab = true;
			}
			if(!excludePrefab){
				newViking = PoolManager.Instance.VikingPool.GetObjectForType(prefab.PrefabType, true);
			}
		}

		return newViking;
	}


	public void RemoveViking(GameObject viking){
		PoolManager.Instance.VikingPool.PoolObject(viking);
	}
}
