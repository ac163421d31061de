/*
 * Tracks whether the character is inside a dark zone by watching 2D trigger entries on the
 * DarkZone layer. It raises the enter event on a ZoneIn trigger and the quit event on a ZoneOut
 * trigger.
 */
using UnityEngine;

public class CharacterEnterDarkZone : MonoBehaviour {
	//************************************************ PRIVATE MEMBERS
	private int darkZoneLayer;

	//************************************************ PUBLIC MEMBERS
	[HideInInspector]
	public bool isInDarkZone;

	//************************************************ EVENTS
	[HideInInspector]
	public UnityEngine.Events.UnityEvent OnPlayerEnterDarkZoneEvent = new UnityEngine.Events.UnityEvent();

	[HideInInspector]
	public UnityEngine.Events.UnityEvent OnPlayerQuitDarkZoneEvent = new UnityEngine.Events.UnityEvent();

	//************************************************ UNITY CALLBACKS
	void Start() {
		darkZoneLayer = LayerMask.NameToLayer("DarkZone");
		isInDarkZone = false;
	}

	void OnTriggerEnter2D(Collider2D Other) {
		if (Other.gameObject.layer == darkZoneLayer) {
			// The isInDarkZone check makes each event fire once per crossing: a second ZoneIn
			// while already inside, or a ZoneOut while outside, is ignored.
			if (!isInDarkZone && Other.tag == "ZoneIn") {
				OnPlayerEnterDarkZoneEvent.Invoke();
				isInDarkZone = true;
			}
			else if (isInDarkZone && Other.tag == "ZoneOut") {
				OnPlayerQuitDarkZoneEvent.Invoke();
				isInDarkZone = false;
			}
		}
	}
}
