using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Debug key bindings. The keys act only while GamePlayVariables.Instance exists and its debugMode
/// is on, and its Awake forces debugMode off outside debug builds.
/// </summary>
public class GameManagerCheatMode : MonoBehaviour {

	[Header ("Select the key for each CheatFunction")]
	public KeyCode StopWorldMove;		// key to press to stop the world from moving (see WorldStateController.ToggleWorldMoving)
	public KeyCode DeltaTimeToZero;		// key to press to stop the game timer and all objects in the scene
	public KeyCode PauseEditor;			// key to press to Pause the editor

	[HideInInspector]
	public UnityEvent OnToggleWorldMoving = new UnityEvent();	// event used to notify the WorldStateController in the scene


	// Use this for initialization
	void Start () {
	
	}

	void Update()
	{
		// if we are allowed to use the debugMode
		if (GamePlayVariables.Instance
			&& GamePlayVariables.Instance.debugMode)
		{
			// if Cheat mode
			if (Input.GetKeyDown (StopWorldMove)) {
				ToggleWorldMove ();
			}
				
			if (Input.GetKeyDown (DeltaTimeToZero)) {
				ToggleDeltaTimeToZero ();		// stop the time to analyse the scene
			}

			if (Input.GetKeyDown (PauseEditor)) {
				Debug.Break ();
			}
		}
	}

	/// <summary>
	/// set to 0 the timeScale if is not 0
	/// set the timeScale to 1.0 if it is set to 0
	/// in editor mode only
	/// allows to stop the world and review the current scene
	/// </summary>
	public void ToggleDeltaTimeToZero(){
		
		// Time.deltaTime is scaled, so it reads 0 only while timeScale is 0. Resuming always sets
		// 1, not an earlier slow-motion value.
		if (Time.deltaTime != 0) {
			Time.timeScale=0;
		} else {
			Time.timeScale=1;
		}
	}

	/// <summary>
	/// Invoke the eventListener.
	/// The world mover system allows to stop the world from moving
	/// in editor mode only
	/// </summary>
	public void ToggleWorldMove(){
		OnToggleWorldMoving.Invoke ();
	}

}
