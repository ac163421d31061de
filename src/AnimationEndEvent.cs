/*
 * Relays three parameterless method calls to three inspector-assigned UnityEvents, one event per
 * method, so calling a method fires the listeners wired to its event.
 */
using UnityEngine;

public class AnimationEndEvent : MonoBehaviour
{

	public UnityEngine.Events.UnityEvent OnAnimationEndedEvent;
	public UnityEngine.Events.UnityEvent OnAnimationEvent;
	public UnityEngine.Events.UnityEvent OnAnimationQuitEvent;

	public void OnAnimationFinish()
	{
		this.OnAnimationEndedEvent.Invoke();
	}

	public void OnAnimationEventDone()
	{
		this.OnAnimationEvent.Invoke();
	}

	public void OnAnimationQuitEventDone()
	{
		this.OnAnimationQuitEvent.Invoke();
	}
}
