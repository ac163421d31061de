/*
 * Returns its own GameObject to one of the PoolManager pools after a configurable delay that
 * restarts on every enable. Awake collects the pools, OnEnable resets the countdown, and Update
 * counts down and then hands the object to the chosen pool. The pool normally deactivates or
 * destroys the object, which stops Update until the object is enabled again.
 */
using UnityEngine;
using System.Collections.Generic;

public class AutoPoolObject : MonoBehaviour
{
    public BrickPool BrickPool { get; private set; }
    public BrickTutorialPool BrickTutorialPool { get; private set; }
    public SpawnableElementsPool SpawnableElementPool { get; private set; }
    public VikingPool VikingPool { get; private set; }
    public FxPool DeathEffectPool { get; private set; }
    public ProjectilePool ProjectilePool { get; private set; }
    public ScoringFeedbackPool ScoringFeedbackPool { get; private set; }
    public AudioPool AudioPool { get; private set; }

    public enum PoolType
    {
        BrickPool,
        BrickTutorialPool,
        SpawnableElementsPool,    
        VikingPool,
        FxPool,
        ProjectilePool,
        ScoringFeedbackPool,
        AudioPool
    }

    List<AbstractObjectPool>    _pools;

    [SerializeField]
    float                       _timer;

    [SerializeField]
    PoolType                    _poolType;

    float                       _currentTimer;

    private void Awake()
    {
        // The order of these adds must match PoolType, because Update indexes this list by the
        // enum value cast to int; reading PoolManager.Instance here also needs PoolManager's Awake
        // to have run first.
        _pools = new List<AbstractObjectPool>();
        _pools.Add(PoolManager.Instance.BrickPool);
        _pools.Add(PoolManager.Instance.BrickTutorialPool);
        _pools.Add(PoolManager.Instance.SpawnableElementPool);
        _pools.Add(PoolManager.Instance.VikingPool);
        _pools.Add(PoolManager.Instance.FxPool);
        _pools.Add(PoolManager.Instance.ProjectilePool);
        _pools.Add(PoolManager.Instance.ScoringFeedbackPool);
        _pools.Add(PoolManager.Instance.AudioPool);
    }

    private void OnEnable()
    {
        _currentTimer = _timer;
    }

    private void Update()
    {
        if (_currentTimer > 0f)
        {
            _currentTimer -= Time.deltaTime;
        }
        else
        {
            // Runs once the timer is at or below zero, e.g. a _timer of 2 pools the object on the
            // first frame after about two seconds of deltaTime.
            _pools[(int)_poolType].PoolObject(this.gameObject);
        }
    }
}
