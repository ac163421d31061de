using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Moves or stops the world, runs the brick spawner of its children (tutorial or world) and relays
/// what the spawned bricks report: enemy scores and deaths, emptied bricks, collected power-ups and
/// the level end.
/// </summary>
public class WorldStateController : MonoBehaviour
{
    [HideInInspector]
    public UnityEvent OnWorldInitializedEvent = new UnityEvent();
    [HideInInspector]
    public UnityEvent OnWorldIsStoppedEvent = new UnityEvent();
    [HideInInspector]
    public UnityEvent OnWorldIsMovingEvent = new UnityEvent();
    [HideInInspector]
    public UnityEvent OnAnyEnemyDeadEvent = new UnityEvent();
    [HideInInspector]
    public UnityEvent OnLevelEndReachedEvent = new UnityEvent();
    [HideInInspector]
    public ActionScoringUnityEvent OnScoringForEnemyDamagedEvent = new ActionScoringUnityEvent();
    [HideInInspector]
    public IntUnityEvent OnBrickEmptiedEvent = new IntUnityEvent();
    [HideInInspector]
    public GameObjectUnityEvent OnPowerUpCollectedEvent = new GameObjectUnityEvent();

    private WorldBrickSpawner worldBrickSpawner;
    private TutorialBrickSpawner tutorialBrickSpawner;
    private WorldBrickSpawner currentBrickSpawner;

    /// <summary>
    /// Kept here because WorldBrickSpawner.Init sets the spawner's level back to 0.
    /// </summary>
    private int currentPerformanceLevel = 0;

    #region World movement
    public void StartMoving()
    {
        SetWorldMoving(true);
    }

    public void StopMoving()
    {
        SetWorldMoving(false);
    }

    public void ToggleWorldMoving()
    {
        SetWorldMoving(!GamePlayVariables.Instance.WorldIsMoving);
    }

    /// <summary>
    /// The world is back in motion after a revive; the bullet-time coefficient, set to 0 while the
    /// revive menu was open, is eased back up by the GameManager while the world moves.
    /// </summary>
    public void OnRecover()
    {
        StartMoving();
    }

    /// <summary>
    /// WorldBrickMove scrolls bricks whenever it runs, so the world stops by switching off every
    /// WorldBrickMove below this object, inactive spawners included. The events are raised on every
    /// call.
    /// </summary>
    private void SetWorldMoving(bool moving)
    {
        GamePlayVariables.Instance.WorldIsMoving = moving;

        foreach (WorldBrickMove brickMove in GetComponentsInChildren<WorldBrickMove>(true))
        {
            brickMove.enabled = moving;
        }

        if (moving)
        {
            OnWorldIsMovingEvent.Invoke();
        }
        else
        {
            OnWorldIsStoppedEvent.Invoke();
        }
    }
    #endregion

    #region Brick spawners
    /// <summary>
    /// Picks the tutorial spawner while the tutorial is to be shown (same test as the GameManager),
    /// the world spawner otherwise. Only the picked spawner's object stays active, so the other's
    /// starting bricks are not shown.
    /// </summary>
    public void SetBrickSpawnerScript()
    {
        FindBrickSpawners();

        if (tutorialBrickSpawner != null
            && (!GamePlayVariables.Instance.TutorialAlreadySeen || GamePlayVariables.Instance.ForceTutorialDisplay))
        {
            currentBrickSpawner = tutorialBrickSpawner;
        }
        else
        {
            currentBrickSpawner = worldBrickSpawner;
        }

        if (tutorialBrickSpawner != null)
        {
            tutorialBrickSpawner.gameObject.SetActive(currentBrickSpawner == tutorialBrickSpawner);
        }
        worldBrickSpawner.gameObject.SetActive(currentBrickSpawner == worldBrickSpawner);
    }

    /// <summary>
    /// Wires the bricks already in place, then inits and starts the current spawner.
    /// </summary>
    public void StartBrickSpawner()
    {
        foreach (GameObject brick in currentBrickSpawner.currentWorldBricks)
        {
            WireBrickContent(brick);
        }

        StartCurrentBrickSpawner();
    }

    /// <summary>
    /// Hands the bricks of the tutorial over to the world spawner, which goes on spawning after the
    /// last of them and pools them (to the tutorial pool, by name) once they leave the screen. The
    /// world spawner's own starting bricks, left where the run began, are pooled.
    /// </summary>
    public void SwitchTutoToWorldBrickSpawnerScript()
    {
        tutorialBrickSpawner.StopSpawning();
        tutorialBrickSpawner.CanSpawn = false;

        // Activated first, so its factory has woken before it pools anything.
        worldBrickSpawner.gameObject.SetActive(true);

        if (tutorialBrickSpawner.currentWorldBricks.Count > 0)
        {
            WorldBrickPrefabFactory worldBrickFactory = worldBrickSpawner.GetComponent<WorldBrickPrefabFactory>();
            foreach (GameObject brick in worldBrickSpawner.currentWorldBricks)
            {
                worldBrickFactory.PoolBrick(brick);
            }
            worldBrickSpawner.currentWorldBricks.Clear();

            // Parented under the world spawner so its WorldBrickMove scrolls them.
            foreach (GameObject brick in tutorialBrickSpawner.currentWorldBricks)
            {
                brick.transform.SetParent(worldBrickSpawner.transform);
                worldBrickSpawner.currentWorldBricks.Add(brick);
            }
            tutorialBrickSpawner.currentWorldBricks.Clear();
        }

        tutorialBrickSpawner.gameObject.SetActive(false);

        // The handed-over bricks were wired when the tutorial spawned them.
        currentBrickSpawner = worldBrickSpawner;
        StartCurrentBrickSpawner();
    }

    public void UpdateCurrentPerformanceLevel(int performanceLevel)
    {
        currentPerformanceLevel = performanceLevel;
        if (currentBrickSpawner != null)
        {
            currentBrickSpawner.currentPerformanceLevel = performanceLevel;
        }
    }

    private void FindBrickSpawners()
    {
        foreach (WorldBrickSpawner spawner in GetComponentsInChildren<WorldBrickSpawner>(true))
        {
            if (spawner is TutorialBrickSpawner)
            {
                tutorialBrickSpawner = (TutorialBrickSpawner)spawner;
            }
            else
            {
                worldBrickSpawner = spawner;
            }
        }
    }

    private void StartCurrentBrickSpawner()
    {
        // Removed before added, so a spawner started twice reports once.
        currentBrickSpawner.OnInitialBricksSpawnedEvent.RemoveListener(OnInitialBricksSpawned);
        currentBrickSpawner.OnInitialBricksSpawnedEvent.AddListener(OnInitialBricksSpawned);
        currentBrickSpawner.OnNewBrickSpawnedEvent.RemoveListener(WireBrickContent);
        currentBrickSpawner.OnNewBrickSpawnedEvent.AddListener(WireBrickContent);
        currentBrickSpawner.OnLevelEndReachedEvent.RemoveListener(OnSpawnerLevelEndReached);
        currentBrickSpawner.OnLevelEndReachedEvent.AddListener(OnSpawnerLevelEndReached);

        currentBrickSpawner.Init();
        currentBrickSpawner.currentPerformanceLevel = currentPerformanceLevel;
        currentBrickSpawner.CanSpawn = true;
        currentBrickSpawner.StartSpawning();
    }
    #endregion

    #region Brick content
    /// <summary>
    /// Bricks and their enemies and power-ups come from pools, so every listener is removed before
    /// it is added. The enemy death listener goes after RegisterEnemy, which clears that event.
    /// </summary>
    private void WireBrickContent(GameObject brick)
    {
        EnemiesInBrickManager enemiesInBrickManager = brick.GetComponent<EnemiesInBrickManager>();
        if (enemiesInBrickManager != null)
        {
            enemiesInBrickManager.OnBrickEmptiedEvent.RemoveListener(OnBrickEmptied);
            enemiesInBrickManager.OnBrickEmptiedEvent.AddListener(OnBrickEmptied);
        }

        foreach (EnemyStateController enemy in brick.GetComponentsInChildren<EnemyStateController>())
        {
            if (enemiesInBrickManager != null)
            {
                enemiesInBrickManager.RegisterEnemy(enemy);
            }

            enemy.OnEnemyDeadRegisterEvent.RemoveListener(OnEnemyDead);
            enemy.OnEnemyDeadRegisterEvent.AddListener(OnEnemyDead);

            enemy.OnScoringForEnemyKilledEvent.RemoveListener(OnScoringForEnemyKilled);
            enemy.OnScoringForEnemyKilledEvent.AddListener(OnScoringForEnemyKilled);
        }

        foreach (PowerUp powerUp in brick.GetComponentsInChildren<PowerUp>())
        {
            powerUp.OnPowerUpCollectedEvent.RemoveListener(OnPowerUpCollected);
            powerUp.OnPowerUpCollectedEvent.AddListener(OnPowerUpCollected);
        }
    }

    private void OnInitialBricksSpawned()
    {
        OnWorldInitializedEvent.Invoke();
    }

    private void OnSpawnerLevelEndReached(float levelEndPosition)
    {
        OnLevelEndReachedEvent.Invoke();
    }

    private void OnScoringForEnemyKilled(ScoringModel.ActionScoringData actionScoringData)
    {
        OnScoringForEnemyDamagedEvent.Invoke(actionScoringData);
    }

    private void OnEnemyDead(GameObject enemy)
    {
        OnAnyEnemyDeadEvent.Invoke();
    }

    private void OnBrickEmptied(GameObject brick)
    {
        OnBrickEmptiedEvent.Invoke(brick.GetComponent<EnemiesInBrickManager>().BonusPoints);
    }

    private void OnPowerUpCollected(GameObject powerUp)
    {
        OnPowerUpCollectedEvent.Invoke(powerUp);
    }
    #endregion

    #region Bottom death
    /// <summary>
    /// The object that fell is the one carrying the body collider and its CharacterTakeDamage.
    /// </summary>
    public void OnCharacterTriggeredBottomDeathCollider(GameObject character)
    {
        character.GetComponent<CharacterTakeDamage>().OnCharacterFellToDeath();
    }

    /// <summary>
    /// The object that fell is the one carrying the body collider and its EnemyBodyTakeDamage.
    /// </summary>
    public void OnEnemyTriggeredBottomDeathCollider(GameObject enemy)
    {
        enemy.GetComponent<EnemyBodyTakeDamage>().OnEnemyFellToDeath();
    }
    #endregion
}
