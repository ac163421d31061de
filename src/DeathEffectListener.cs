using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Raises OnParticleEnd once the particle system on this object has finished, so the pooled death
/// effect can be returned.
/// </summary>
public class DeathEffectListener : MonoBehaviour
{
    [HideInInspector]
    public UnityEvent OnParticleEnd = new UnityEvent();

    private ParticleSystem particleSystemScript;

    /// <summary>
    /// True while the system has been seen alive; the end is the frame it stops being alive.
    /// </summary>
    private bool wasAlive;

    private void Awake()
    {
        particleSystemScript = GetComponent<ParticleSystem>();
    }

    private void OnDisable()
    {
        // A pooled effect starts over when it is taken out again.
        wasAlive = false;
    }

    void Update()
    {
        bool alive = particleSystemScript.IsAlive();

        if (wasAlive && !alive)
        {
            wasAlive = false;
            OnParticleEnd.Invoke();
        }
        else
        {
            wasAlive = alive;
        }
    }
}
