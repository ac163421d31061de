using UnityEngine;

/// <summary>
/// Adds a flying state to generic enemy.
/// </summary>
public class FlyingBirdStateController : EnemyStateController, IElementPositioning
{
    private EnemyFlying enemyFlyingScript;

    protected override void Awake()
    {
        base.Awake();
        enemyFlyingScript = GetComponent<EnemyFlying>();
    }

    protected override void OnEnable()
    {
        // The base has already set stopped, so flying follows only once the game has started.
        base.OnEnable();

        if (GamePlayVariables.Instance.IsGameStarted)
        {
            TryStateChange(EnemyStates.flying);
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        if (!GamePlayVariables.Instance.IsGameStarted)
        {
            TryStateChange(EnemyStates.stopped);
        }
    }

    public void PositionElement(Transform spawnPoint)
    {
        // Offsets the spawn by the distance flown while the world scrolls there; a spawn x of 20
        // at WorldSpeed 5 takes 4 seconds, so with speed 1 x becomes 24.
        float timeToSpawnPoint = spawnPoint.position.x / GamePlayVariables.Instance.WorldSpeed;
        Vector3 newElementPosition = spawnPoint.position;
        EnemyFlying enemyFlyScript = GetComponent<EnemyFlying>();
        newElementPosition.x += enemyFlyScript.speed * timeToSpawnPoint;
        transform.position = newElementPosition;
    }

    /// <summary>
    /// Behaviors checking state can optionnaly be added here like the previous state.
    /// </summary>
    protected override void OnStateCycle()
    {
        base.OnStateCycle();

        switch (currentState)
        {
            case EnemyStates.attacking:
                enemyFlyingScript.MoveForward();
                break;

            case EnemyStates.flying:
                enemyFlyingScript.MoveForward();
                break;
        }
    }

    /// <summary>
    /// Dead state cannot be changed to flying.
    /// </summary>
    /// <returns><c>true</c>, if current state has a valid state transition, <c>false</c> otherwise.</returns>
    /// <param name="newState">New state.</param>
    protected override bool CheckForValidStatePair(EnemyStates newState)
    {
        // Adds to the base rule that a dead bird cannot fly again.
        bool valid = base.CheckForValidStatePair(newState);
        switch (newState)
        {
            case EnemyStates.flying:
                if (currentState == EnemyStates.dead)
                {
                    valid = false;
                }
                break;
        }

        return valid;
    }

    /// <summary>
    /// Prevents change depending on conditions.
    /// </summary>
    /// <returns><c>true</c>, if on state condition was checked, <c>false</c> otherwise.</returns>
    /// <param name="newState">New state.</param>
    protected override bool CheckIfAbortOnStateCondition(EnemyStates newState)
    {
        return base.CheckIfAbortOnStateCondition(newState);
    }

    protected override void ProcessNewStateChange(EnemyStates newState)
    {
        switch (newState)
        {

            case EnemyStates.stopped:
                // Movement is toggled before the base runs, so a dead bird stops while its death
                // animation plays.
                enemyFlyingScript.enabled = false;
                break;

            case EnemyStates.attacking:
                enemyFlyingScript.enabled = true;
                break;

            case EnemyStates.damaged:
                enemyFlyingScript.enabled = false;
                break;

            case EnemyStates.dead:
                enemyFlyingScript.enabled = false;
                break;

            case EnemyStates.flying:
                enemyFlyingScript.enabled = true;
                if (skeletonIsInitialized)
                {
                    enemyFlyingScript.PlayFlyingAnimation();
                }
                break;
        }

        // Base effects run last, so flying gets no base processing and keeps its animation.
        base.ProcessNewStateChange(newState);
    }
}
