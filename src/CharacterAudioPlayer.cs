using UnityEngine;

public class CharacterAudioPlayer : MonoBehaviour {
	//************************************************ SOUNDS
	public AudioClip AttackSound;

	//************************************************ PRIVATE METHODS

	//*************************** Initializing
	void Start() {
	}

	void Update() {
	}

	//*************************** Event response
	/// <summary>
	/// Play attack sound.
	/// </summary>
	public void PlayAttackSound() {
		// The clip is swapped in right before playing, so whatever the shared AudioSource was
		// playing is cut off and replaced.
		GetComponent<AudioSource>().clip = AttackSound;
		GetComponent<AudioSource>().Play();
	}
}
