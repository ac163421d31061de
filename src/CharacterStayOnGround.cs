using UnityEngine;
using System;
using UnityEngine.Events;

public class CharacterStayOnGround : MonoBehaviour {
	// ********************** SERIALIZED FIELDS
	[SerializeField]
	private LayerMask groundLayer;

	[SerializeField]
	private float groundCheckRadius = 0.1f;

	public Transform[] groundCheckList;

	// ********************** PRIVATE FIELDS
	private bool isCharacterCurrentlyGrounded;

	private Collider2D[] collidersDetected;

	// ********************** PUBLIC FIELDS
	[HideInInspector]
	public string lastSortingLayerNameDetected;
	[HideInInspector]
	public int lastSortingOrderDetected;
	[HideInInspector]
	public string lastLandedBrickName;

	[HideInInspector]
	public float LastGroundYPos = 1f;

	// ********************** EVENTS
	[HideInInspector]
	public UnityEvent OnCharacterLanding = new UnityEvent();

	[HideInInspector]
	public GameObjectUnityEvent OnCharacterNotGroundedAnymore = new GameObjectUnityEvent();

	// ********************** UNITY CALLBACKS
	void Start() {
		lastSortingLayerNameDetected = "Ground";
		lastSortingOrderDetected = 0;

		// Fails at start, because FixedUpdate and CorrectYPosition both iterate this list.
		if (groundCheckList == null || groundCheckList.Length == 0) {
			throw new MissingReferenceException("groundCheckList references have not been set in the inspector");
		}
	}

	void FixedUpdate() {
		// Landing and leaving events fire only on a change between physics steps, not on every
		// step.
		bool wasCharacterGroundedLastStep = isCharacterCurrentlyGrounded;
		isCharacterCurrentlyGrounded = false;
		foreach (Transform groundCheck in groundCheckList) {
			Collider2D[] hits = Physics2D.OverlapCircleAll(groundCheck.position, groundCheckRadius, groundLayer);
			// Grounded if any check point touches ground; collidersDetected keeps the hits of the
			// last check point that touches it.
			if (hits.Length > 0) {
				collidersDetected = hits;
				isCharacterCurrentlyGrounded = true;
			}
		}

		//Transition from falling to ground detected
		if (!wasCharacterGroundedLastStep && isCharacterCurrentlyGrounded) {
			SaveLastEnteredBrickName();
			OnCharacterLanding.Invoke();
		}
			//Transition from ground detected to falling
		else if (wasCharacterGroundedLastStep && !isCharacterCurrentlyGrounded) {
			OnCharacterNotGroundedAnymore.Invoke(this.gameObject);
		}

		// Grounded on both steps still refreshes the brick, so stepping straight onto a
		// neighbouring brick updates lastLandedBrickName.
		if (wasCharacterGroundedLastStep && isCharacterCurrentlyGrounded) {
			// Case when the player jumps from on frame to the next upon the next brick
			SaveLastEnteredBrickName();
		}
	}

	private void SaveLastEnteredBrickName() {
		if (collidersDetected.Length > 0) {
			// Every ground collider is expected to carry a ColliderSortingLayer.
			lastSortingLayerNameDetected = collidersDetected[0].GetComponent<ColliderSortingLayer>().sortingLayer.ToString();
			Transform t = collidersDetected[0].transform; // save collider transform orientation
			// Walks up to the first ancestor tagged Brick or NoFallGround; the ground hierarchy
			// must hold one.
			while (!t.CompareTag("Brick") && !t.CompareTag("NoFallGround")) // while the collider has not a brick or no fall tag
				t = t.parent; // go back through the transform hierarchy
			lastLandedBrickName = t.name; // name of the upper tag means the brick
		}
	}

	public void ResetYPosition() {
		Vector3 tmpPos = this.gameObject.transform.position;
		tmpPos.y = GamePlayVariables.Instance.baseGroundYPos;
		this.gameObject.transform.position = tmpPos;
	}

	/// <summary>
	/// Snaps the character to the highest ground top under any check point, e.g. tops at 1.2 and
	/// 1.5 give 1.5.
	/// </summary>
	public void CorrectYPosition() {
		float highestGroundY = float.MinValue;
		foreach (Transform groundCheck in groundCheckList) {
			Collider2D[] brickColliders = Physics2D.OverlapCircleAll(groundCheck.position, groundCheckRadius, groundLayer);
			if (brickColliders.Length > 0) {
				foreach (Collider2D c in brickColliders) {
					// LastGroundYPos ends as the last collider seen, not the highest.
					LastGroundYPos = c.bounds.max.y;
					highestGroundY = Math.Max(highestGroundY, LastGroundYPos);
				}
			}
		}

		// With no ground detected highestGroundY stays at float.MinValue and the position is left alone.
		if (highestGroundY > float.MinValue) {
			Vector3 tmpPos = this.gameObject.transform.position;
			tmpPos.y = highestGroundY;
			this.gameObject.transform.position = tmpPos;
		}
	}
}
