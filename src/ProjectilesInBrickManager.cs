using UnityEngine;
using UnityEngine.Events;


public class ProjectilesInBrickManager : MonoBehaviour
{

	private GameObject projectilesContainer;


	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}


	public void AddProjectileToBrick (GameObject projectile)
	{
		// Created lazily on the first stuck projectile and parented to the brick so they move
		// together.
		if (projectilesContainer == null) {
			
			projectilesContainer = new GameObject ();
			projectilesContainer.transform.SetParent (transform);
		}

		projectile.transform.SetParent (projectilesContainer.transform);

	}

	public void RemoveProjectilesInBrick ()
	{
		if (projectilesContainer != null) {
			// Pools every child, walking backwards: pooling reparents them while the loop runs.
			for (int i = projectilesContainer.transform.childCount - 1; i >= 0; i--) {
				// Put the arrow back into the pool
				PoolManager.Instance.ProjectilePool.PoolObject (projectilesContainer.transform.GetChild (i).gameObject);
			}
		}

	}

}
