/*
 * Plays the enemy's damage and death animations on the Spine skeleton under the Charset child and
 * reports when they finish. Start caches the prefab type and subscribes to the skeleton's Complete
 * callback, which turns the end of takeDamage or death into the two public events.
 * PlayDeathAnimation also takes a death effect and a sound from the pools. It keeps the effect in
 * a field until that effect's end callback returns it.
 */
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Plays the animations of chosen changes in the Enemy state machine.
/// </summary>
public class EnemyOnDamage : MonoBehaviour
{
    private SkeletonAnimation skeleton;
    private HitPoints hitPointsScript;
    private GameObject particleSystemObject;
    private PoolableObject.Types type;

    /// <summary>
    /// The on damage animation ended event.
    /// </summary>
    [HideInInspector]
    public UnityEvent OnDamageAnimationEnded = new UnityEvent();

    /// <summary>
    /// The on death animation ended event.
    /// </summary>
    [HideInInspector]
    public UnityEvent OnDeathAnimationEnded = new UnityEvent();

    private void Start()
    {
        // Read once here, and PlayDeathAnimation uses it to pick which death effect to take.
        type = GetComponent<PoolableObject>().PrefabType;

        skeleton = transform.Find("Charset").GetComponent<SkeletonAnimation>();
        skeleton.state.Complete += OnSpineComplete;
        hitPointsScript = GetComponent<HitPoints>();
    }

    public virtual void PlayDamagedAnimation(ScoringModel.ActionScoringData action = null)
    {
        skeleton.state.SetAnimation(0, "takeDamage", false);
    }

    public virtual void PlayDeathAnimation(ScoringModel.ActionScoringData action = null)
    {
        // The death animation runs at four times normal speed, so its Complete event comes sooner.
        // InitState in the state controller sets the scale back to 1.
        skeleton.timeScale = 4;
        skeleton.state.SetAnimation(0, "death", false);

        // Three enemy types share the flying effect, BigGuard gets the big one, and every other
        // type gets Fx_DeathEffect_1.
        switch (type)
        {
            case PoolableObject.Types.Enemy_Flying_Bird:
                particleSystemObject = PoolManager.Instance.FxPool.GetObjectForType(PoolableObject.Types.Fx_DeathEffect_flying, false);
                break;
                
            case PoolableObject.Types.Enemy_SmallGuard:
                particleSystemObject = PoolManager.Instance.FxPool.GetObjectForType(PoolableObject.Types.Fx_DeathEffect_flying, false);
                break;
                
            case PoolableObject.Types.Enemy_Slow_Charging_Crow:
                particleSystemObject = PoolManager.Instance.FxPool.GetObjectForType(PoolableObject.Types.Fx_DeathEffect_flying, false);
                break;
                
            case PoolableObject.Types.Enemy_BigGuard:
                particleSystemObject = PoolManager.Instance.FxPool.GetObjectForType(PoolableObject.Types.Fx_DeathEffect_big, false);
                break;
                
            default:
                particleSystemObject = PoolManager.Instance.FxPool.GetObjectForType(PoolableObject.Types.Fx_DeathEffect_1, false);
                break;
        }
        
        GameObject audioSfx = PoolManager.Instance.AudioPool.GetObjectForType(PoolableObject.Types.SFX_DeathEffect, false);
        audioSfx.GetComponent<SfxLauncher>().Play();
        // The effect is placed beside the enemy rather than under it, so moving or disabling the
        // enemy does not carry the effect along.
        particleSystemObject.transform.SetParent(transform.parent);
        particleSystemObject.transform.position = transform.position;
        particleSystemObject.GetComponent<ParticleSystem>().Play();

        // Pooled effects are reused, so listeners from an earlier user are cleared first.
        // Otherwise the end of this effect could also call back an enemy that held it before.
        particleSystemObject.GetComponent<DeathEffectListener>().OnParticleEnd.RemoveAllListeners();
        particleSystemObject.GetComponent<DeathEffectListener>().OnParticleEnd.AddListener(OnParticleSystemEnd);
    }

    private void OnSpineComplete(TrackEntry entry)
    {
        if (entry.Animation.Name == "takeDamage")
        {
            OnDamageAnimationEnded.Invoke();
        }
        else if (entry.Animation.Name == "death")
        {
            OnDeathAnimationEnded.Invoke();
        }
    }

    private void OnParticleSystemEnd()
    {
        // The null check plus the reset to null make a second end callback do nothing.
        if (particleSystemObject)
        {
            PoolManager.Instance.FxPool.PoolObject(particleSystemObject);
            particleSystemObject = null;
        }
    }
}
