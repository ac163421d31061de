using UnityEngine;
using UnityEngine.Events;

public class CharacterTakeDamage : ColliderManagementBehaviour {
	// ************************************************ PRIVATE MEMBERS
	private GenericCharacterStateController characterStateScript;

	// ************************************************ EVENTS
	[HideInInspector]
	public GameObjectUnityEvent OnDamageTakenColliderTriggered = new GameObjectUnityEvent();
	[HideInInspector]
	public UnityEvent OnBottomDeathColliderTriggered = new UnityEvent();

	// ************************************************ UNITY CALLBACKS
	void Awake() {
		characterStateScript = GetComponentInParent<ArcherCharacterStateController>();
	}

	/// <summary>
	/// Raise event which invincibility condition concern.
	/// </summary>
	public void OnEnemyDamageCharacter(GameObject enemy) {
		// The invincible cheat is honoured only in debug mode; the character's own invincibility
		// always.
		//Gestion de l'invincibilité potentielle
		if ((GamePlayVariables.Instance.debugMode && GamePlayVariables.Instance.invincible)
				|| characterStateScript.IsInvincible) {
			// Only hazards, enemy attacks and projectiles are ignored while invincible; other
			// damage sources still go through.
			if (enemy.GetComponent<HazardController>() != null
					|| enemy.GetComponent<EnemyAttack>() != null
					|| enemy.GetComponent<ProjectileWeaponController>() != null) {
				return;
			}
		}
		//Sinon, invincible est false, on raise l'event
		OnDamageTakenColliderTriggered.Invoke(enemy);
	}

	public void OnCharacterFellToDeath() {
		OnBottomDeathColliderTriggered.Invoke();
	}
}
