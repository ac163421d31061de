/*
 * Crossfades music layers kept as AudioSource components on this object, plus a separate dark-zone
 * source found on its first child. Choosing a layer through CurrentMusicLayer fades that layer in
 * and every other layer out. While the dark zone is active, all layers fade out and the child
 * source fades in instead. Leaving the zone brings back the chosen layer. Each change first stops
 * every fade already running, so two fades never pull on one source's volume.
 */
using System.Collections;
using UnityEngine;

public class LoopLayerManager : MonoBehaviour {

    private AudioSource [] _musicLayers;

    private AudioSource _currentLayerSrc;

    private AudioSource _darkZoneAudioSource;

    public AudioSource _ambiantMusic;

    public int CurrentMusicLayer
    {
        get { return _currentLayerIndex; }
        // Inside the dark zone only the index is stored; QuitDarkZone applies it later through
        // ChangeLayerLoop.
        set { _currentLayerIndex = value; if (!_inDarkZone) { ChangeLayerLoop(); } }
    }

    private int _currentLayerIndex;

    private bool _inDarkZone;

    void Start()
    {
        // Layer order is the order GetComponents returns, and the layer index selects from this
        // array.
        _musicLayers = GetComponents<AudioSource>();
        _currentLayerSrc = _musicLayers[_currentLayerIndex];
        _darkZoneAudioSource = transform.GetChild(0).GetComponent<AudioSource>();
    }

    public void ChangeLayerLoop()
    {
        // This must run first: a fade-out still running on the newly chosen layer would keep
        // lowering the volume that the fade-in is raising.
        StopAllCoroutines();
        for (int i = 0; i < _musicLayers.Length; ++i)
        {
            if (i != _currentLayerIndex)
                StartCoroutine(FadeOutCoroutine(_musicLayers[i]));
            else
                StartCoroutine(FadeInCoroutine(_musicLayers[i]));
        }
    }

    public void EnterDarkZone()
    {
        _inDarkZone = true;
        StopAllCoroutines();
        for (int i = 0; i < _musicLayers.Length; ++i)
        {
            StartCoroutine(FadeOutCoroutine(_musicLayers[i]));
        }
        StartCoroutine(FadeInCoroutine(_darkZoneAudioSource));
    }

    public void QuitDarkZone()
    {
        _inDarkZone = false;
        
        ChangeLayerLoop();
        // This is started after ChangeLayerLoop because the StopAllCoroutines inside that call
        // would otherwise cancel it at once.
        StartCoroutine(FadeOutCoroutine(_darkZoneAudioSource));
    }

    float littleGap = 0.05f;
    IEnumerator FadeInCoroutine(AudioSource src)
    {
        // Volume rises by deltaTime / fadeSpeed each frame, so going from 0 to 1 takes about
        // fadeSpeed seconds. Once it reaches 0.95 (1 minus littleGap), it snaps to 1.
        while (src.volume < Mathf.Max(0f, 1 - littleGap))
        {
            src.volume += Time.deltaTime / GamePlayVariables.Instance.fadeSpeed;
            yield return 0;
        }

        src.volume = 1f;
    }

    IEnumerator FadeOutCoroutine(AudioSource src)
    {
        // This mirrors the fade-in: the volume falls until it reaches 0.05, then snaps to 0.
        while (src.volume > littleGap)
        {
            src.volume -= Time.deltaTime / GamePlayVariables.Instance.fadeSpeed;
            yield return 0;
        }

        src.volume = 0f;
    }

	public void changeMusicPitch(float value)
	{
		// Sets the pitch of every AudioSource on this object, which includes all the layers. The
		// dark-zone source sits on a child, so it is not changed.
		AudioSource[] currentSound = GetComponents<AudioSource>();
		foreach (AudioSource sound in currentSound) {
			sound.pitch = value;
		}
	}

}
