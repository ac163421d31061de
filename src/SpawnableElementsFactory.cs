/*
 * Picks one prefab type from a spawn point's list and takes an element of that type from the
 * shared element pool, placed at the origin; removal hands the element back to that pool.
 */
using UnityEngine;

public class SpawnableElementsFactory : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Spawn new element depending on spawn parameters
    /// </summary>
    /// <param name="spawnPointParameters"></param>
    /// <returns></returns>
    public GameObject SpawnNewElement(WorldBrickSpawnElementParameters spawnPointParameters)
    {
        GameObject newElement = null;

        int indexToSpawn = RandomNumberGenerator.GetRandomInt(0, spawnPointParameters.SpawnableElementPrefabs.Length);
        // A null slot in the list yields null, so empty slots give a spawn point a chance of
        // staying empty.
        if (spawnPointParameters.SpawnableElementPrefabs[indexToSpawn] != null)
        {
            newElement = PoolManager.Instance.SpawnableElementPool.GetObjectForType(spawnPointParameters.SpawnableElementPrefabs[indexToSpawn].PrefabType, false);
            newElement.transform.position = Vector3.zero;
        }

        return newElement;
    }


    public void RemoveElement(GameObject element)
    {
        PoolManager.Instance.SpawnableElementPool.PoolObject(element);
    }
}
