/*
 * Per-spawn-point element prefab list; null entries mean no spawn.
 */
using UnityEngine;

public class WorldBrickSpawnElementParameters : MonoBehaviour
{
    public PoolableObject[] SpawnableElementPrefabs;
}
