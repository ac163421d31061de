/*
 * Drives one pooled arrow from launch to removal. Awake caches child components and subscribes the
 * four collision handlers of the child detector. Init must run on each reuse to reset flags,
 * sorting layer, physics and trail. Each enemy, ground or hazard contact ends the flight by
 * clearing isFlying, then picks a path by prefab type and the TNT flag: stick into a brick, emit a
 * hammer wave, explode in a radius, or fade the trail and hide through the animator. Removal goes
 * through DestroyArrow, which pools the arrow alone or, for grouped shots, deactivates it and asks
 * its ProjectileGroup to check again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class ArrowWeaponController : ProjectileWeaponController
{

	[SerializeField]
	private bool debugDrawGizmo;

	/// <summary>
	/// Prefab type read in Awake; compared with Hammer_arrow to choose the shockwave paths.
	/// </summary>
	private PoolableObject.Types type;
	private ArrowCollisionDetector archerArrowScript;
	private ArcherArrowCustomPhysic arrowPhysic;
	private TrailRenderer arrowTrailRenderer;
	private SpriteRenderer arrowSpriteRenderer;
	/// <summary>
	/// Created lazily by SetCurrentActionScoringData and kept across reuses; OnArrowAttackEnemy
	/// writes into it, so that setter must run before any enemy is hit.
	/// </summary>
	private ScoringModel.ActionScoringData currentActionScoringData;

	/// <summary>
	/// Lets only the first contact of a flight act; each contact handler clears it, and
	/// ProjectileGroup reads it.
	/// </summary>
	public bool isFlying = false;
	/// <summary>
	/// Limits each flight to one hammer wave, since an enemy hit reaches EmitHammerWave both from
	/// OnArrowAttackEnemy and from OnArrowTouchEnemy.
	/// </summary>
	private bool shockWaveEmitted = false;
	[HideInInspector]
	public bool isTntArrow = false;

	[HideInInspector]
	public bool isGrounded = false;
	[HideInInspector]
	public bool enemyHitted = false;

	[HideInInspector]
	public bool isMultiple = false;
	[HideInInspector]
	public ProjectileGroup projectileGroupScript;

	private Animator arrowAnimator;

	[HideInInspector]
	public UnityEvent OnProjectileLostEvent = new UnityEvent();
	[SerializeField]
	private float fadeSpeed = 1f;
	/// <summary>
	/// Default kept only until Awake overwrites it with the renderer's own trail time.
	/// </summary>
	private float initialTimeOfTrail = 0.4f;

	public ScoringModel.ActionScoringData CurrentActionScoringData {
		get { return currentActionScoringData; }
	}

	private void Awake ()
	{
		type = GetComponent<PoolableObject> ().PrefabType;
		archerArrowScript = GetComponentInChildren<ArrowCollisionDetector> ();
		arrowPhysic = GetComponentInChildren<ArcherArrowCustomPhysic> ();
		arrowTrailRenderer = GetComponentInChildren<TrailRenderer> ();
		arrowTrailRenderer.sortingLayerName = "Projectiles Front";
		arrowSpriteRenderer = GetComponentInChildren<SpriteRenderer> ();
		arrowAnimator = GetComponent<Animator> ();

		// Subscribed once in Awake, so reusing the arrow through Init adds no duplicate listeners.
		archerArrowScript.OnEnemyCollisionTriggerEntered.AddListener (OnArrowTouchEnemy);
		archerArrowScript.OnGroundCollisionTriggerEntered.AddListener (OnContactWithGround);
		archerArrowScript.OnOffLimitCollisionTriggerEntered.AddListener (OnOffLimitReached);
		archerArrowScript.OnHazardCollisionTriggerEntered.AddListener (OnContactWithHazard);

		// Read after the renderer is configured so every reuse from the pool can restore the
		// inspector trail length that SpeedUpTrail shrinks.
		initialTimeOfTrail = arrowTrailRenderer.time;
	}

	private void Update ()
	{
		// Move the arrow to the projectiles layer once it falls down
		if (isFlying && arrowPhysic.AppliedVerticalForce < 0) {
			// Init puts the sprite back on Projectiles Front, so each flight starts in front and
			// drops behind once it descends.
			arrowSpriteRenderer.sortingLayerName = "Projectiles";
		}
	}

	/// <summary>
	/// Call each time the arrow leaves the pool, before it flies. It turns back on what the contact
	/// handlers turned off: detector object, physics, trail and animator visibility.
	/// StopAllCoroutines cancels a trail shrink left over from the last flight. The trail time is
	/// restored after Clear, so the new trail starts at full length.
	/// </summary>
	public void Init ()
	{
		arrowAnimator.SetBool ("hidden", false);

		if (archerArrowScript != null) {
			archerArrowScript.gameObject.SetActive(true);
		}

		isFlying = true;
		enemyHitted = false;

		arrowSpriteRenderer.sortingLayerName = "Projectiles Front";

		arrowPhysic.enabled = true;
		StopAllCoroutines ();

		arrowTrailRenderer.Clear ();
		arrowTrailRenderer.enabled = true;
		arrowTrailRenderer.time = initialTimeOfTrail;

		isGrounded = false;
		shockWaveEmitted = false;
	}

	/// <summary>
	/// Clears the TNT flag whenever the arrow is deactivated, so TNT must be set again for each
	/// shot that needs it.
	/// </summary>
	private void OnDisable ()
	{
		isTntArrow = false;
	}

	/// <summary>
	/// Plays the hammer effect and impact sound at the arrow's position. Unless the arrow is TNT,
	/// it then damages enemy bodies within HammerExplosionRadius. The flag is set first because
	/// DetectEnemyInCircle calls OnArrowAttackEnemy, which would otherwise call this method again.
	/// </summary>
	private void EmitHammerWave ()
	{
		shockWaveEmitted = true;

		// Hammer wave custom animation
		GameObject hammerwave = PoolManager.Instance.FxPool.GetObjectForType (PoolableObject.Types.FX_Hammer_wave, false);
		hammerwave.transform.position = transform.position;

		// Hammer hit sound
		GameObject hammerhitSound = PoolManager.Instance.AudioPool.GetObjectForType (PoolableObject.Types.SFX_arrowImpact_boom, false);
		hammerhitSound.transform.position = transform.position;
		hammerhitSound.GetComponent<SfxLauncher> ().Play ();

		if (!isTntArrow) {
			// The hammer arrow explosion hits everything around it
			DetectEnemyInCircle (GamePlayVariables.Instance.HammerExplosionRadius);
		}

	}

	/// <summary>
	/// Fills the scoring record passed to every enemy this arrow damages. Call it after isTntArrow
	/// and isMultiple are set for the shot, because their current values are copied here.
	/// </summary>
	public void SetCurrentActionScoringData (Vector3 projectileInitialPosition, bool isJumpshot, bool isBackwardShot, bool isQuickShot)
	{
		if (currentActionScoringData == null) {
			currentActionScoringData = new ScoringModel.ActionScoringData ();
		}

		currentActionScoringData.jumpShot = isJumpshot;
		currentActionScoringData.quickShot = isQuickShot;
		currentActionScoringData.backwardShot = isBackwardShot;
		currentActionScoringData.projectileInitialPos = projectileInitialPosition;
		currentActionScoringData.actionWeaponSuffix = SmartLocalization.LanguageManager.Instance.GetTextValue(ScoringModel.SCORING_ACTION_WEAPON_ARROW_SUFFIX);
		currentActionScoringData.TntShot = isTntArrow;
		currentActionScoringData.isMultiple = isMultiple;

	}

	/// <summary>
	/// Acts only on the first contact of a flight. A TNT arrow explodes in place. Any other arrow
	/// hides its detector so no second hit registers, sticks to the enemy's brick when that brick
	/// has a ProjectilesInBrickManager, damages the enemy, and hides one frame later. The coroutine
	/// starts only while the object is active, because Unity cannot start a coroutine on an
	/// inactive object.
	/// </summary>
	private void OnArrowTouchEnemy (GameObject attackedEnemy)
	{
		if (isFlying) {
			isFlying = false;
			enemyHitted = true;

			if (isTntArrow) {
				TntEndOfArrow ();
			} else {

				archerArrowScript.gameObject.SetActive (false);

				ProjectilesInBrickManager parentBrickScript = attackedEnemy.GetComponentInParent<ProjectilesInBrickManager> ();
				if (parentBrickScript != null) {
					transform.SetParent (parentBrickScript.transform);
				}
				arrowSpriteRenderer.sortingLayerName = "Projectiles Dead";

				OnArrowAttackEnemy (attackedEnemy);

				GameObject sfxEnemyDead = PoolManager.Instance.AudioPool.GetObjectForType (PoolableObject.Types.SFX_shot_classic, false);
				sfxEnemyDead.GetComponent<SfxLauncher> ().Play ();

				if (gameObject.activeInHierarchy) {
					StartCoroutine (WaitForOneFrameBeforeAction ());
				}

				if (!shockWaveEmitted && type.Equals (PoolableObject.Types.Hammer_arrow)) {
					EmitHammerWave ();
				}
			}
		}
	}

	/// <summary>
	/// This function is used to allow the sprite renderer
	/// to update its position before the animation begins
	/// and gets the sprite to cut in half.
	/// </summary>
	/// <returns></returns>
	private IEnumerator WaitForOneFrameBeforeAction ()
	{
		yield return new WaitForEndOfFrame ();
		// Skips the hiding if this component was disabled during the wait.
		if (enabled) {
			arrowPhysic.enabled = false;
			arrowAnimator.SetBool ("hidden", true);
			// Shrinks the trail to 0.1 s and then turns it off.
			StartCoroutine (SpeedUpTrail (0.1f));
		}
	}

	// This function is called as an animation event in the animator
	public void EndOfFadeAnimationEvent ()
	{
		// TNT arrows are left to the delayed DestroyArrow that TntEndOfArrow schedules.
		if (!isTntArrow)
			DestroyArrow ();
	}

	/// <summary>
	/// This function computes the ratio between the speed of the object and the speed of the fade to
	/// stop is after a while
	/// </summary>
	/// <param name="valueBeforeDisappear"></param>
	/// <returns></returns>
	private IEnumerator SpeedUpTrail (float valueBeforeDisappear)
	{
		// Each step cuts the trail time by three times the frame delta, then waits about 10 ms. At
		// 60 fps that removes about 0.05 per step, so a 0.4 s trail reaches 0.1 in about six steps
		// and the trail is then disabled.
		while (arrowTrailRenderer.time > valueBeforeDisappear) {
			arrowTrailRenderer.time -= Time.deltaTime * 3;

			yield return new WaitForSeconds (0.01f);
		}
		arrowTrailRenderer.enabled = false;
	}



	/// <summary>
	/// Damages one enemy hitbox after completing the scoring record: the headshot flag from
	/// EnemyWeakPointScore, the enemy position, and a final projectile position raised by the
	/// height of the enemy's first sprite, or of its first mesh when it has no sprites. Throws
	/// MissingComponentException when the hit object lacks EnemyBodyTakeDamage. DetectEnemyInCircle
	/// also calls it for each body caught in a blast, so one record is reused for every enemy in
	/// that blast.
	/// </summary>
	private void OnArrowAttackEnemy (GameObject attackedEnemy)
	{

		EnemyStateController enemyParentStateController = attackedEnemy.GetComponentInParent<EnemyStateController> ();

		EnemyBodyTakeDamage enemyBodyTakeDamageScript = attackedEnemy.GetComponent<EnemyBodyTakeDamage> ();
		if (enemyBodyTakeDamageScript != null) {
			// Get in the scoring data that the headshot has happened
			currentActionScoringData.isHeadshot = attackedEnemy.GetComponent<EnemyWeakPointScore> ().headHitBox;

			// Haptic feedback
			if (currentActionScoringData.isHeadshot) {
				HapticPlugin.PrepareAndPlay (HapticPlugin.Type.HeavyImpact);
			} else {
				HapticPlugin.PrepareAndPlay (HapticPlugin.Type.MediumImpact);
			}

			// Set in the scoring data the position of the enemy and the position of the final projectile, since we need to keep a reference
			// To the position of the ennemy once it will be destroyed
			currentActionScoringData.enemyPos = attackedEnemy.transform.position;
			currentActionScoringData.projectileFinalPos = enemyParentStateController.transform.position;

			if (enemyParentStateController.GetComponentsInChildren<SpriteRenderer> ().Length > 0) {
				// For example, an enemy root at y 2 with a sprite 1.5 units tall gives a final y
				// of 3.5.
				currentActionScoringData.projectileFinalPos.y += enemyParentStateController.GetComponentsInChildren<SpriteRenderer> () [0].bounds.size.y;
			} else {
				currentActionScoringData.projectileFinalPos.y += enemyParentStateController.GetComponentsInChildren<MeshRenderer> () [0].bounds.size.y;
			}

			// Every scoring field must be written before this call, because the call receives the
			// record.
			enemyBodyTakeDamageScript.OnEnemyDamagedByCharacter (currentActionScoringData);

			if (!shockWaveEmitted && type.Equals (PoolableObject.Types.Hammer_arrow)) {
				EmitHammerWave ();
			}
		} else {
			throw new MissingComponentException ("The enemy " + enemyParentStateController.name + " misses the EnemyBodyTakeDamage component");
		}

	}

	/// <summary>
	/// A contact counts as a landing only while the arrow is falling and still in flight; a contact
	/// on the way up is ignored. A normal hammer arrow sticks, hides and emits its wave. A TNT
	/// arrow explodes. Any other arrow sticks into the brick and reports a lost shot, or is
	/// destroyed when the collider has no ProjectilesInBrickManager.
	/// </summary>
	private void OnContactWithGround (GameObject collidedWorldBrick)
	{
		bool isFalling = arrowPhysic.AppliedVerticalForce < 0;
		if (isFalling && isFlying) {
			isFlying = false;

			if (type.Equals (PoolableObject.Types.Hammer_arrow) && !isTntArrow) {

				arrowSpriteRenderer.sortingLayerName = "ProjectilesOnGround";

				ProjectilesInBrickManager parentProjectileManager = collidedWorldBrick.GetComponentInParent<ProjectilesInBrickManager> ();
				if (parentProjectileManager != null) {
					parentProjectileManager.AddProjectileToBrick (gameObject);
					isGrounded = true;
				}

				StartCoroutine (WaitForOneFrameBeforeAction ());

				if (!shockWaveEmitted) {
					EmitHammerWave ();
				}

				HapticPlugin.PrepareAndPlay (HapticPlugin.Type.Warning);

			} else if (isTntArrow && isFalling) {
				TntEndOfArrow ();
			} else {

				// Colliders that carry HazardWeaponCollision skip this freeze, so physics and the
				// detector keep running.
				if (collidedWorldBrick.GetComponent<HazardWeaponCollision> () == null) {
					archerArrowScript.gameObject.SetActive (false);
					arrowPhysic.enabled = false;
					arrowTrailRenderer.enabled = true;
					if (gameObject.activeInHierarchy) {
						StartCoroutine (SpeedUpTrail (0.1f));
					}
				}

				arrowSpriteRenderer.sortingLayerName = "ProjectilesOnGround";

				ProjectilesInBrickManager parentProjectileManager = collidedWorldBrick.GetComponentInParent<ProjectilesInBrickManager> ();
				if (parentProjectileManager != null) {
					parentProjectileManager.AddProjectileToBrick (gameObject);
					// Only this branch reports a lost projectile; the hammer landing above does
					// not.
					OnProjectileLostEvent.Invoke ();
					isGrounded = true;
					HapticPlugin.PrepareAndPlay (HapticPlugin.Type.Warning);
				} else {
					DestroyArrow ();
				}
			}
		}
	}

	/// <summary>
	/// Needs no falling check and marks the arrow as having hit, so a ProjectileGroup does not
	/// count it as a miss. A normal arrow shrinks its trail to zero and is destroyed 0.5 s later.
	/// </summary>
	public void OnContactWithHazard (GameObject collidedWorldBrick)
	{
		if (isFlying) {
			isFlying = false;
			enemyHitted = true;

			archerArrowScript.gameObject.SetActive (false);
			arrowPhysic.enabled = false;

			arrowSpriteRenderer.sortingLayerName = "ProjectilesOnGround";

			ProjectilesInBrickManager parentProjectileManager = collidedWorldBrick.GetComponentInParent<ProjectilesInBrickManager> ();
			if (parentProjectileManager != null) {
				parentProjectileManager.AddProjectileToBrick (gameObject);
				isGrounded = true;
			}

			StartCoroutine (WaitForOneFrameBeforeAction ());

			if (type.Equals (PoolableObject.Types.Hammer_arrow) && !isTntArrow) {

				if (!shockWaveEmitted) {
					EmitHammerWave ();
				}
			} else if (isTntArrow) {
				TntEndOfArrow ();
			} else {

				arrowTrailRenderer.enabled = true;
				StartCoroutine (SpeedUpTrail (0f));

				Invoke ("DestroyArrow", 0.5f);
			}
		}
	}

	/// <summary>
	/// Runs whether or not the arrow is flying. It raises a lost event only when the arrow is not
	/// stuck in a brick and a real object was passed, then always removes the arrow.
	/// </summary>
	private void OnOffLimitReached (GameObject offLimitGo)
	{
		isFlying = false;
		arrowPhysic.enabled = false;

		if (!isGrounded && offLimitGo != null) {
			OnProjectileLostEvent.Invoke ();
		}

		DestroyArrow ();

	}

	private void HandleTntExplosion ()
	{
		GameObject ExplosionFx = PoolManager.Instance.FxPool.GetObjectForType (PoolableObject.Types.Fx_Explosion, false);
		ExplosionFx.transform.position = transform.position;
		// Puts the effect at the scene root, independent of whatever the arrow is attached to.
		ExplosionFx.transform.SetParent (null);

		GameObject ExplosionSound = PoolManager.Instance.AudioPool.GetObjectForType (PoolableObject.Types.SFX_arrowImpact_boom, false);
		ExplosionSound.transform.position = transform.position;
		ExplosionSound.GetComponent<SfxLauncher> ().Play ();

		HapticPlugin.PrepareAndPlay (HapticPlugin.Type.Failure);

		DetectEnemyInCircle (GamePlayVariables.Instance.TntExplosionRadius);
	}

	/// <summary>
	/// The layer index is shifted into a single-layer mask for the overlap query. Each collider in
	/// range that has EnemyWeakPointScore marks the arrow as having hit, but only body hitboxes
	/// take damage and count. For example, three bodies and their heads in range give a count of 3,
	/// reported as 3 of 4. When nothing is in range, the shot counts as lost only if nothing was
	/// hit earlier.
	/// </summary>
	private void DetectEnemyInCircle (float radius)
	{
		Collider2D[] hits = Physics2D.OverlapCircleAll (transform.position, radius, 1 << LayerMask.NameToLayer ("EnemyBodyForDamage"));
		int nbEnemyHitBySingleArrow = 0;
		if (hits.Length > 0) {
			foreach (Collider2D col in hits) {
				EnemyWeakPointScore weakPointScript = col.GetComponent<EnemyWeakPointScore> ();
				if (weakPointScript != null) {
					enemyHitted = true;

					if (!weakPointScript.headHitBox) {
						// Exclude headshot with tnt for achievement
						OnArrowAttackEnemy (col.gameObject);

						++nbEnemyHitBySingleArrow;
					}
				}
			}
			// Counts above 4 are clamped to the achievement's maximum; 0 still reports.
			AchievementManager.Instance.ReportAchievementProgress (AchievementManager.achievementID.kill_arrow_lvl1, Mathf.Min (nbEnemyHitBySingleArrow, 4), 4, false);
		} else if (!enemyHitted) {
			OnProjectileLostEvent.Invoke ();
		}

	}

	/// <summary>
	/// Freezes and hides the arrow, schedules its removal 0.5 s later, then explodes right away at
	/// its current position.
	/// </summary>
	private void TntEndOfArrow ()
	{
		archerArrowScript.gameObject.SetActive (false);
		arrowPhysic.enabled = false;
		arrowAnimator.SetBool ("hidden", true);
		Invoke ("DestroyArrow", 0.5f);

		HandleTntExplosion ();
	}

	private void OnDrawGizmos ()
	{
		// Editor circles: red shows the TNT radius, yellow the hammer radius.
		if (debugDrawGizmo) {
			Gizmos.color = Color.red;
			Gizmos.DrawWireSphere (transform.position, GamePlayVariables.Instance.TntExplosionRadius);
			Gizmos.color = Color.yellow;
			Gizmos.DrawWireSphere (transform.position, GamePlayVariables.Instance.HammerExplosionRadius);
		}

	}


	/// <summary>
	/// Undoes the look changed during flight. It then pools the arrow directly or, for a multi-shot
	/// arrow, only deactivates it and lets the group decide when to pool all its arrows together.
	/// </summary>
	public void DestroyArrow ()
	{

		arrowSpriteRenderer.sortingLayerName = "Projectiles Front";
		// Restore the full opacity of the sprite
		arrowSpriteRenderer.color = arrowSpriteRenderer.color + Color.black;
		arrowTrailRenderer.time = initialTimeOfTrail;

		if (!isMultiple) {
			DestroyProjectile ();
		} else {
			gameObject.SetActive (false);
			if (projectileGroupScript != null && projectileGroupScript.gameObject != null) {
				projectileGroupScript.CheckProjectileGroup ();
			}

		}

	}

	/// <summary>
	/// Runs the same group check as DestroyArrow, without removing this arrow.
	/// </summary>
	public void CheckProjectileGroupIfAny ()
	{
		if (projectileGroupScript != null && projectileGroupScript.gameObject != null) {
			projectileGroupScript.CheckProjectileGroup ();
		}
	}


}
