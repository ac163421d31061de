/*
 * When CanSpawn allows, takes a tutorial brick from a pool, places it, fills its content, records
 * its prefab type and announces it to listeners.
 */
using UnityEngine;
using System;

public class TutorialBrickSpawner : WorldBrickSpawner {

	int _currentTutorialPhase = 0;

	public override void SetPhase (int phase)
	{
		_currentTutorialPhase = phase;
	}

	public override void SelectAndSpawnBrick()
	{
		if (CanSpawn)
		{
			GameObject brick = PoolManager.Instance.BrickTutorialPool.GetObjectForType(PoolableObject.Types.Brick_Tutorial_00, false);

			PlaceBrickInWorld(brick);

			brickFactory.InitBrickContent(brick);

			PoolableObject brickObj = brick.GetComponent<PoolableObject>();

			// Keeps each prefab type listed at most once.
			if (!SpawnedBricks.Contains(brickObj.PrefabType))
			{
				SpawnedBricks.Add(brickObj.PrefabType);
			}

			OnNewBrickSpawnedEvent.Invoke(brick);
		}
	}
}
