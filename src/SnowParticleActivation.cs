/*
 * Stops this particle system while CurrentBulletTimeCoef is zero and plays it again once the value
 * is nonzero.
 */
using UnityEngine;

public class SnowParticleActivation : MonoBehaviour
{
    private ParticleSystem _particleSystem;

    /// <summary>
    /// Remembers the last command, so Stop and Play are each called once per change rather than
    /// every frame.
    /// </summary>
    private bool active = true;

    private void OnEnable()
    {
        active = true;
    }

    // Use this for initialization
    void Start()
    {
        _particleSystem = GetComponent<ParticleSystem>();
    }

    // Update is called once per frame
    void Update()
    {
        if (active)
        {
            if (GamePlayVariables.Instance.CurrentBulletTimeCoef == 0)
            {
                _particleSystem.Stop();
                active = false;
            }
        }
        else
        {
            if (GamePlayVariables.Instance.CurrentBulletTimeCoef != 0)
            {
                _particleSystem.Play();
                active = true;
            }
        }
    }
}
