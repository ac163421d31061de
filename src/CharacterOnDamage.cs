/*
 * Plays the character's damage sequence: OnDamage hides every render object and plays the death
 * particle, then, outside the tutorial, raises OnDamageAnimationEnded after DamageAnimationTime
 * seconds, while ShowAliveBody shows the objects again.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

public class CharacterOnDamage : ColliderManagementBehaviour {
	// ********** PUBLIC MEMBERS
	public float DamageAnimationTime = 0.5f;

	// ********** PRIVATE MEMBERS
	[SerializeField]
	private List<GameObject> _renderObjects;

	[SerializeField]
	private ParticleSystem _deathParticle;

	// ********** EVENTS
	[HideInInspector]
	public UnityEvent OnDamageAnimationEnded = new UnityEvent();

	// ********** METHODS
	public void OnDamage(bool inTuto) {
		ShowDeadBody();
		// In the tutorial no timer is started, so OnDamageAnimationEnded fires only if
		// EndDamageAnimation is called directly.
		if (!inTuto)
			Invoke("EndDamageAnimation", DamageAnimationTime);
	}

	private void ShowDeadBody() {
		foreach (GameObject o in _renderObjects) {
			o.SetActive(false);
		}
		_deathParticle.Play();
	}

	public void ShowAliveBody() {
		foreach (GameObject o in _renderObjects) {
			o.SetActive(true);
		}
	}

	public void EndDamageAnimation() {
		OnDamageAnimationEnded.Invoke();
	}
}
