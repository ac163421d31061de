/*
 * Per-spawn-point viking prefab list, tried in list order.
 */
using UnityEngine;

public class WorldBrickSpawnVikingParameters : MonoBehaviour {
	public PoolableObject[] SpawnableVikingsPrefabs;
}
