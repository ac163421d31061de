using UnityEngine;
using UnityEngine.Events;

public class TutorialElementMoveAndQuickRespawn : MonoBehaviour 
{
	[HideInInspector] public float respawnPosX = 30f;
	[HideInInspector] public float limitPosX = -16f;

	private bool _canMove = true;
	public UnityEvent OnResetEvent = new UnityEvent();

	private TutorialManager _tutoManager = null;

	public void SetManager(TutorialManager tutoScript)
	{
		_tutoManager = tutoScript;
	}

	public void EnableMove(bool active)
	{
		_canMove = active;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (_canMove && GamePlayVariables.Instance.WorldIsMoving)
		{
			// Moves 1.1 times world speed, so tutorial elements pass slightly faster than the
			// world.
			transform.Translate(GamePlayVariables.Instance.WorldMoveDirection * 1.1f * GamePlayVariables.Instance.WorldSpeed * Time.deltaTime * GamePlayVariables.Instance.CurrentBulletTimeCoef);
		}

		// if the element is behind the cam => respawn it during the tutorial, destroy it otherwise
		if(transform.position.x < limitPosX)
		{
			// SetManager must be called before the element reaches limitPosX, or this throws.
			if (_tutoManager.InTutorial)
			{
				// Only x is reset; y and z stay, and listeners to OnResetEvent restore the rest.
				transform.position = new Vector3(respawnPosX, transform.position.y, transform.position.z);
				OnResetEvent.Invoke();
			}
			else
			{
				Destroy(gameObject);
			}
		}
	}
}
