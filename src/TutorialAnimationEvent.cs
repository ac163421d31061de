/*
 * Forwards a phase number to UpgradePhaseEvent and tutorial completion to TutoDoneEvent, both
 * hidden from the Inspector.
 */
using UnityEngine;
using UnityEngine.Events;

public class TutorialAnimationEvent : MonoBehaviour {

	[HideInInspector]
	public IntUnityEvent UpgradePhaseEvent;

	[HideInInspector]
	public UnityEvent TutoDoneEvent;

	public void UpgardePhase(int newPhase)
	{
		UpgradePhaseEvent.Invoke(newPhase);
	}
	public void TutorialFinished()
	{
		TutoDoneEvent.Invoke();
	}
}
