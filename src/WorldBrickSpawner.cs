/*
 * Keeps a chain of world bricks ahead of the camera and removes bricks that have scrolled far off
 * screen. Init must run before StartSpawning, and currentWorldBricks must already hold at least
 * one brick, since new bricks attach after its last entry. A coroutine checks the bricks every 0.1
 * seconds, pools any brick well past the left edge and, once the newest brick's start reaches the
 * right edge, asks WorldBrickPrefabFactory for more bricks at currentPerformanceLevel. Each new
 * brick is attached end to start, filled with content, recorded and announced.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class WorldBrickSpawner : MonoBehaviour
{
    /// <summary>
    /// SelectAndSpawnBrick does nothing while false, though checks and brick removal keep running.
    /// </summary>
    public bool CanSpawn = false;

    [HideInInspector]
    public UnityEvent OnInitialBricksSpawnedEvent = new UnityEvent();
    [HideInInspector]
    public GameObjectUnityEvent OnNewBrickSpawnedEvent = new GameObjectUnityEvent();
    [HideInInspector]
    public FloatUnityEvent OnLevelEndReachedEvent = new FloatUnityEvent();

    /// <summary>
    /// Passed as the maximum difficulty for brick selection.
    /// </summary>
    public int currentPerformanceLevel = 0;
    public List<GameObject> currentWorldBricks;

    protected WorldBrickPrefabFactory brickFactory;
    private Camera mainCamera;
    /// <summary>
    /// Types spawned so far, without duplicates; the factory favours types not in it.
    /// </summary>
    protected List<PoolableObject.Types> SpawnedBricks = new List<PoolableObject.Types>();
    protected bool isSpawningActive;
    private Coroutine spawnBrickCoroutine;

    public void Init()
    {
        mainCamera = Camera.main;
        brickFactory = gameObject.GetComponent<WorldBrickPrefabFactory>();
        isSpawningActive = false;
        currentPerformanceLevel = 0;
    }

    private void OnDisable()
    {
        StopSpawning();
    }

    public void StartSpawning()
    {
        // The guard keeps a second call from starting another coroutine.
        if (!isSpawningActive)
        {
            spawnBrickCoroutine = StartCoroutine(SpawnBrickRoutine());
            // StartCoroutine runs the routine up to its first yield before returning, so this
            // fires after the first check, which may already have spawned bricks.
            OnInitialBricksSpawnedEvent.Invoke();
            isSpawningActive = true;
        }
    }

    public void StopSpawning()
    {
        if (isSpawningActive)
        {
            if (spawnBrickCoroutine != null)
                StopCoroutine(spawnBrickCoroutine);
            spawnBrickCoroutine = null;
            isSpawningActive = false;
        }
    }

    protected IEnumerator SpawnBrickRoutine()
    {
        while (true)
        {
            // Only the last brick can trigger spawning, once its first extremity is at or left of
            // viewport x 1, the right screen edge. New bricks are appended, so Count grows and
            // they are checked in the same pass, chaining until the newest starts right of the
            // screen.
            for (int i = 0; i < currentWorldBricks.Count; i++)
            {
                GameObject currentWorldBrick = currentWorldBricks[i];

                // Calculate World Brick first point position
                Vector2[] currentWorldBrickExtremities = currentWorldBrick.GetComponent<BrickSizeCalculator>().CalculateBrickExtremities();
                Vector2 firstLocalExtremity = currentWorldBrickExtremities[0];
                Vector3 targetExtremityFirstPoint = currentWorldBrick.transform.TransformPoint(new Vector3(firstLocalExtremity.x, firstLocalExtremity.y));

                // Convert to camera space
                Vector3 targetExtremityFirstPointViewport = mainCamera.WorldToViewportPoint(targetExtremityFirstPoint);

                // Calculate World Brick last point position
                Vector2 lastLocalExtremity = currentWorldBrickExtremities[currentWorldBrickExtremities.Length - 1];
                Vector3 targetExtremityLastPoint = currentWorldBrick.transform.TransformPoint(new Vector3(lastLocalExtremity.x, lastLocalExtremity.y));

                // Convert to camera space
                Vector3 targetExtremityLastPointViewport = mainCamera.WorldToViewportPoint(targetExtremityLastPoint);

                // Will be performed when a world brick gets outside
                // of camera viewport -> difference in world space is > to bricks average width
                if (targetExtremityLastPointViewport.x < -1f)
                {
                    // A viewport x below -1 means the brick's end lies a full screen width left of
                    // the screen.
                    brickFactory.PoolBrick(currentWorldBrick);
                    currentWorldBricks.RemoveAt(i);
                    // Steps back so the brick shifted into this index is not skipped.
                    i--;
                }
                else if (i == (currentWorldBricks.Count - 1) && targetExtremityFirstPointViewport.x <= 1f)
                {
                    // Will be performed when last World Brick is inside camera viewport
                    // and when last added World Brick is close to camera viewport
                    SelectAndSpawnBrick();
                }
            }

            yield return new WaitForSeconds(0.1f);
        }
    }

    public virtual void SelectAndSpawnBrick()
    {
        if (CanSpawn)
        {
            // Needs at least one brick in currentWorldBricks.
            GameObject lastWorldBrick = currentWorldBricks[currentWorldBricks.Count - 1];
            List<GameObject> newBricks = brickFactory.InstantiateNewBricks(lastWorldBrick, currentPerformanceLevel, SpawnedBricks);

            // Bricks arrive required ones first; each attaches after the one before it because
            // PlaceBrickInWorld appends it to the list.
            foreach (GameObject newBrick in newBricks)
            {

                // Position World Brick next to previous one
                PlaceBrickInWorld(newBrick);

                brickFactory.InitBrickContent(newBrick);
                PoolableObject newBrickPoolable = newBrick.GetComponent<PoolableObject>();
                if (!SpawnedBricks.Contains(newBrickPoolable.PrefabType))
                    SpawnedBricks.Add(newBrickPoolable.PrefabType);
                OnNewBrickSpawnedEvent.Invoke(newBrick);
            }
        }
    }


    /// <summary>
    /// Shifts the new brick so its first extremity lands on the last brick's last extremity in x
    /// and y, keeping z: if the last brick ends at (10, 2) and the new first extremity is at (1,
    /// 0), the brick moves by (9, 2).
    /// </summary>
    protected void PlaceBrickInWorld(GameObject newBrick)
    {
        GameObject lastWorldBrick = currentWorldBricks[currentWorldBricks.Count - 1];

        //Calculate bricks' extremities
        Vector2[] lastWorldBrickExtremities = lastWorldBrick.GetComponent<BrickSizeCalculator>().CalculateBrickExtremities();

        Vector2 lastLocalExtremity = lastWorldBrickExtremities[lastWorldBrickExtremities.Length - 1];
        Vector3 lastWorldBrickLastExtremity = lastWorldBrick.transform.TransformPoint(new Vector3(lastLocalExtremity.x, lastLocalExtremity.y));


        Vector2[] newWorldBrickExtremities = newBrick.GetComponent<BrickSizeCalculator>().CalculateBrickExtremities();

        Vector2 newFirstLocalExtremity = newWorldBrickExtremities[0];
        Vector3 newWorldBrickFirstExtremity = newBrick.transform.TransformPoint(new Vector3(newFirstLocalExtremity.x, newFirstLocalExtremity.y));

        newBrick.transform.position -= new Vector3(newWorldBrickFirstExtremity.x - lastWorldBrickLastExtremity.x, newWorldBrickFirstExtremity.y - lastWorldBrickLastExtremity.y);

        // Parented after moving; SetParent keeps the world position by default.
        newBrick.transform.SetParent(gameObject.transform);

        //Add World Brick to the list
        currentWorldBricks.Add(newBrick);
    }

    /// <summary>
    /// Empty here; subclasses may override it.
    /// </summary>
    public virtual void SetPhase(int phase)
    {
    }
}
