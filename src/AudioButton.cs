/*
 * Holds two inspector-assigned AudioSources for a button; PlayClickSFX plays the click source.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AudioButton : MonoBehaviour {

    // variables
    [SerializeField]
    AudioSource _clickSfx;    
    [SerializeField]
    AudioSource _highLightSfx;

    // Methods
	void PlayClickSFX () {
        _clickSfx.Play();
	}

    void PlayClickHighlightSfx()
    {        
    }
}
