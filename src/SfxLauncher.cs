/*
 * Plays a pooled AudioSource and returns its object to AudioPool after playback, pitching the
 * sound by the bullet-time coefficient each frame, or at 1 when that coefficient is 0.
 */
using UnityEngine;

public class SfxLauncher : MonoBehaviour {

    private AudioSource _src;
    private bool started;
    // Use this for initialization
    void Awake () {
        _src = GetComponent<AudioSource>();
        if (GamePlayVariables.Instance.CurrentBulletTimeCoef != 1.0f)
        {
            _src.pitch = GamePlayVariables.Instance.CurrentBulletTimeCoef;
        }        
    }

    private void OnEnable()
    {
        started = true;
    }

    public void Play()
    {
        started = true;
        _src.Play();
    }
    // Update is called once per frame
    void Update () {
        // Pooling takes two frames: the first silent frame clears started, and the next frame
        // pools the object.
        if (!_src.isPlaying && started)
        {
            started = false;
        }
        else if(!started)
        {
            PoolManager.Instance.AudioPool.PoolObject(gameObject);
        }

        if (GamePlayVariables.Instance.CurrentBulletTimeCoef != 0.0f)
        {
            _src.pitch = GamePlayVariables.Instance.CurrentBulletTimeCoef;
        }
        else
        {
            _src.pitch = 1.0f;
        }
    }
}
