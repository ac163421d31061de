/*
 * While IsAbleToMove is set, moves the layer each frame along MovementDirection at MovementSpeed,
 * scaled by the bullet-time coefficient. These public fields are hidden from the inspector.
 */
using UnityEngine;

public class ParallaxLayer : MonoBehaviour
{
	#region Public Properties
	[HideInInspector]
	public bool IsAbleToMove;
	[HideInInspector]
	public float MovementSpeed;
	[HideInInspector]
	public Vector3 MovementDirection;
	#endregion Public Properties

	#region MonoBehaviour Callbacks
	private void Update()
	{
		if (IsAbleToMove)
		{
			transform.Translate(MovementDirection * MovementSpeed * Time.deltaTime * GamePlayVariables.Instance.CurrentBulletTimeCoef);
		}
	}
	#endregion MonoBehaviour Callbacks
}
