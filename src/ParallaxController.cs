/*
 * Starts or stops every ParallaxSpawner among its children when the world starts or stops moving.
 */
using UnityEngine;

public class ParallaxController : MonoBehaviour
{

	#region Private properties

	private ParallaxSpawner[] ParallaxSpawners;
	#endregion Private properties

	private void Awake()
	{
		// Collected once in Awake, so spawners added later are not included.
		ParallaxSpawners = transform.GetComponentsInChildren<ParallaxSpawner>();
	}

	#region Public methods

	public void OnWorldMoves()
	{
		for (int i = 0, j = ParallaxSpawners.Length; i < j; i++)
		{
			ParallaxSpawners[i].StartLayersMovement();
		}
	}

	public void OnWorldStops()
	{
		for (int i = 0, j = ParallaxSpawners.Length; i < j; i++)
		{
			ParallaxSpawners[i].StopLayersMovement();
		}
	}
	#endregion Public methods

}
