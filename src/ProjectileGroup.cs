using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ProjectileGroup : MonoBehaviour
{
	[HideInInspector]
	public List<ArrowWeaponController> arrows;
	[HideInInspector]
	public UnityEvent comboResetEvent = new UnityEvent();


	void Awake ()
	{
		arrows = new List<ArrowWeaponController>();
	}

	/// <summary>
	/// Check if all the arrows are flying, it is used to trigger the end of the combo
	/// </summary>
	public void CheckProjectileGroup ()
	{
		if (gameObject != null) {
			int nbArrowNotFlying = 0;
			int nbArrowMiss = 0;
			foreach (ArrowWeaponController arrow in arrows) {
				// A destroyed arrow is tested first, before its fields are read.
				if (arrow == null || !arrow.isFlying || !arrow.gameObject.activeInHierarchy) {
					++nbArrowNotFlying;
					if (arrow != null && !arrow.enemyHitted) {
						++nbArrowMiss;
					}
				}
			}

			// The group is assumed to hold exactly three arrows; other sizes never finish the
			// combo here.
			if (nbArrowNotFlying == 3) {
				// The combo is reset only when all three arrows missed.
				if (nbArrowMiss == 3) {
					comboResetEvent.Invoke ();

				}
				DeleteAllArrow ();
			}
		}
	}

	public void DeleteAllArrow ()
	{
		foreach (ArrowWeaponController arrow in arrows) {
			// A destroyed arrow has nothing left to pool.
			if (arrow != null) {
				PoolManager.Instance.ProjectilePool.PoolObject (arrow.gameObject);
			}
		}

		// The group object itself is destroyed, not pooled.
		Destroy (gameObject);
	}
}
