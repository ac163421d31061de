using UnityEngine;
using Spine.Unity;
using UnityEngine.Events;

public class CharacterVerticalMove : MonoBehaviour {
	// *********************************** PRIVATE MEMBERS
	private ArcherBowStateController archerBowStateScript;
	private SkeletonAnimation spineLowerAnimation;				// character's lower part
	private SkeletonAnimation spineUpperAnimation;				// character's upper part
	private float appliedForce;
	private bool isJumping;
	private float _jumpTime;
	private float _fallTime;

	// *********************************** PUBLIC MEMBERS
	public bool isDrawing;

	// ********************** EVENTS
	[HideInInspector]
	public UnityEvent OnJumpingAnimationEvent = new UnityEvent();

	[HideInInspector]
	public GameObjectUnityEvent OnCharacterFalling = new GameObjectUnityEvent();

	[HideInInspector]
	public GameObjectUnityEvent OnCharacterJumping = new GameObjectUnityEvent();

	[HideInInspector]
	public StringBoolUnityEvent OnAnimationLaunchedEvent = new StringBoolUnityEvent();

	// *********************************** ACCESSORS
	public float AppliedForce {
		get { return appliedForce; }
		set { appliedForce = value; }
	}

	public bool IsMovingUp {
		get {
			return appliedForce > 0;
		}
	}

	// *********************************** UNITY CALLBACKS
	void Awake() {
		spineLowerAnimation = transform.Find("Charset").Find("BodyLower").GetComponent<SkeletonAnimation>();
		spineUpperAnimation = transform.Find("Charset/LowerHip/BodyUpper").GetComponent<SkeletonAnimation>();
		archerBowStateScript = GetComponent<ArcherBowStateController>();
		GetFallingTimeInCurve();
	}

	/// <summary>
	/// Steps the curve by 0.05 until it reaches zero or below, so both timers start at the fall
	/// point and the character does not jump on start. The curve must drop to zero or this never
	/// ends.
	/// </summary>
	private void GetFallingTimeInCurve() {
		float _tempTime = 0;
		float _curveValue = 99;

		while(_curveValue > 0) {
			_tempTime += 0.05f;
			_curveValue = GamePlayVariables.Instance.JumpVerticalForceOverTimeCurve.Evaluate(_tempTime);
		}
		_fallTime = _tempTime;
		_jumpTime = _tempTime;
	}

	public void Jump() {
		// On décompute d'abord le temps en cours
		// cela permet de prendre en compte le clamp de double jump
		_jumpTime = 0;
		spineLowerAnimation.state.SetAnimation(0, "jump", false);
		// While drawing the bow the upper body keeps its own animation; only the legs play the
		// jump.
		if(!isDrawing) {
			spineUpperAnimation.state.SetAnimation(0, "jump", false);
			OnAnimationLaunchedEvent.Invoke("jump", false);
		}
		isJumping = true;
	}

	/// <summary>
	/// Unlike Jump, the timer is left alone, so the force keeps following the curve from where it
	/// is.
	/// </summary>
	public void Fall() {
		// If the character is falling, it come from an other character state (running/idle => Animation==Falling)
		// So we don't reput the character in Jump state, and we don't need to get midair force
		spineLowerAnimation.state.SetAnimation(0, "jump", false);
		if(!isDrawing) {
			spineUpperAnimation.state.SetAnimation(0, "jump", false);
			OnAnimationLaunchedEvent.Invoke("jump", false);
		}
	}

	void OnEnable() {
		appliedForce = 0f;
	}

	void OnDisable() {
		isJumping = false;
		// Parks the timer at the fall point so a later enable does not resume a jump midway.
		_jumpTime = _fallTime;
	}

	void FixedUpdate() {
		// Changement d'Update en FixedUpdate pour gérer le temps réel et pas le temps de jeu.
		if(GamePlayVariables.Instance.WorldIsMoving)
			_jumpTime += Time.fixedDeltaTime * GamePlayVariables.Instance.CurrentBulletTimeCoef;
		else
			_jumpTime += Time.fixedDeltaTime;

		appliedForce = GamePlayVariables.Instance.JumpVerticalForceOverTimeCurve.Evaluate(_jumpTime);

		if(GamePlayVariables.Instance.WorldIsMoving)
			transform.Translate(Vector2.up * appliedForce * Time.fixedDeltaTime * GamePlayVariables.Instance.CurrentBulletTimeCoef);
		else
			transform.Translate(Vector2.up * appliedForce * Time.fixedDeltaTime);

		// A force of zero or less counts as falling, so these events fire on every physics step.
		if (appliedForce <= 0) {
			OnCharacterFalling.Invoke(this.gameObject);
		}
		else {
			OnCharacterJumping.Invoke(this.gameObject);
		}
	}
}
