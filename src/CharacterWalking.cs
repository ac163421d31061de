/*
 * Drives the character's Spine run and idle animations on the lower body, and on both halves in
 * SetIdle, reporting each launched animation name and loop flag through OnAnimationLaunchedEvent.
 * Awake must run before the other methods, since they use the skeleton references it looks up.
 */
using UnityEngine;
using Spine.Unity;
using UnityEngine.Events;

public class CharacterWalking : MonoBehaviour {
	[SerializeField]
	private ArcherTrajectoryPrediction archerTrajectoryPredictionScript;
	private SkeletonAnimation spineLowerAnimation;				// character's lower part
	private SkeletonAnimation spineUpperAnimation;				// character's upper part

	//************************************************ EVENTS
	[HideInInspector]
	public UnityEngine.Events.UnityEvent OnUpperIdleAnimationEvent = new UnityEngine.Events.UnityEvent();

	[HideInInspector]
	public StringBoolUnityEvent OnAnimationLaunchedEvent = new StringBoolUnityEvent();

	void Awake() {
		spineLowerAnimation = transform.Find("Charset").Find("BodyLower").GetComponent<SkeletonAnimation>();
		spineUpperAnimation = transform.Find("Charset").Find("LowerHip/BodyUpper").GetComponent<SkeletonAnimation>();
	}

	public void Walk() {
		spineLowerAnimation.state.SetAnimation(0, "run", true);
		// The run event is skipped while trajectory prediction is enabled, so in that case only
		// the lower body switches to run.
		if (!archerTrajectoryPredictionScript.enabled) {
			OnAnimationLaunchedEvent.Invoke("run", true);
		}
	}


	public void Stop() {
		spineLowerAnimation.state.SetAnimation(0, "idle", true);
		OnAnimationLaunchedEvent.Invoke("idle", true);
	}

	public void SetIdle() {
		// Each half is checked for a null state before use, so a skeleton whose state is not yet
		// set is left alone; when both are set, the idle event is raised twice.
		if (spineLowerAnimation.state != null) {
			spineLowerAnimation.state.SetAnimation(0, "idle", true);
			OnAnimationLaunchedEvent.Invoke("idle", true);
		}

		if (spineUpperAnimation.state != null) {
			spineUpperAnimation.state.SetAnimation(0, "idle", true);
			OnAnimationLaunchedEvent.Invoke("idle", true);
		}
	}
}
