/*
 * Moves a projectile left on each physics step at a speed scaled by world speed and the
 * bullet-time coefficient.
 */
using UnityEngine;

public class EnemySpiterProjectileCustomPhysic : MonoBehaviour
{
	#region Properties
	public float AppliedHorizontalSpeed;
	#endregion Properties
		
	#region MonoBehaviour Callbacks
	private void FixedUpdate()
	{
		// For example, speed 2, world speed 1, a 0.02 step and a coefficient of 0.5 move it 0.02
		// units per step.
		transform.Translate(Vector2.left * AppliedHorizontalSpeed * GamePlayVariables.Instance.WorldSpeed * Time.fixedDeltaTime * GamePlayVariables.Instance.CurrentBulletTimeCoef);
	}
	#endregion MonoBehaviour Callbacks
}
