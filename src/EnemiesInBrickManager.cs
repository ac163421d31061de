/*
 * Tracks the enemies registered in a brick and reports when the last one dies. OnEnable recreates
 * the list, so RegisterEnemy works only after it. Each registered enemy's death event is rewired
 * to RemoveAndPoolDeadEnemy, which pools the enemy and fires OnBrickEmptiedEvent with this brick
 * once the list is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class EnemiesInBrickManager : MonoBehaviour
{
	#region Properties

	public int BonusPoints;
	#endregion Properties

	#region Fields
	[HideInInspector]
	public GameObjectUnityEvent OnBrickEmptiedEvent = new GameObjectUnityEvent();

	private List<EnemyStateController> registeredEnemiesList;
	#endregion Fields

	#region MonoBehaviour Callback
	private void OnEnable()
	{
		registeredEnemiesList = new List<EnemyStateController>();
	}
	#endregion MonoBehaviour Callback

	#region Private Methods
	public void RegisterEnemy(EnemyStateController enemy)
	{
		registeredEnemiesList.Add(enemy);
		// Removes every earlier listener, another brick's included, so only this brick handles the
		// death.
		enemy.OnEnemyDeadRegisterEvent.RemoveAllListeners();
		enemy.OnEnemyDeadRegisterEvent.AddListener(RemoveAndPoolDeadEnemy);
	}

	private void RemoveAndPoolDeadEnemy(GameObject enemy)
	{
		EnemyStateController enemyStateController = enemy.GetComponent<EnemyStateController>();
		// An unregistered enemy is still pooled but never fires the emptied event.
		if (registeredEnemiesList.Remove(enemyStateController))
		{
			if(registeredEnemiesList.Count == 0)
			{
				OnBrickEmptiedEvent.Invoke(gameObject);
			}
		}

		PoolManager.Instance.SpawnableElementPool.PoolObject(enemy);
	}
	#endregion Private Methods
}
