/*
 * Snow landing particles that drift with the world at speedModifier times its speed, also slowed
 * by bullet time. Destroy hands the object back to the fx pool instead of destroying it.
 */
using UnityEngine;

public class SnowLandingFx : MonoBehaviour {

    ParticleSystem _particleSystem;


    /// <summary>
    /// 0.5 moves the effect at half the world speed.
    /// </summary>
    public float speedModifier = 0.5f;

    // Use this for initialization
    void OnEnable () {
        _particleSystem = GetComponent<ParticleSystem>();
        _particleSystem.Play();
    }

    // Update is called once per frame
    void Update () {
        transform.Translate(GamePlayVariables.Instance.WorldMoveDirection * GamePlayVariables.Instance.WorldSpeed * Time.deltaTime * GamePlayVariables.Instance.CurrentBulletTimeCoef * speedModifier);
    }

    void Destroy()
    {
        PoolManager.Instance.FxPool.PoolObject(gameObject);
    }
}
