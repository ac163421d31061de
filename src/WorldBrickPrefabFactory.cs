/*
 * Chooses and builds the next world bricks and fills or empties their spawnable content.
 * InstantiateNewBricks filters the brick pool's prefabs by difficulty, repetition and vertical
 * fit, picks one at random with extra weight for types not yet used in the level, applies
 * first-spawn and debug overrides, then takes it from the pool together with any required bricks
 * still missing. InitBrickContent and PoolBrick act on a brick as it enters and leaves the world,
 * both finding its content through child names.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldBrickPrefabFactory : MonoBehaviour
{
    /// <summary>
    /// Used when filtering leaves no candidate.
    /// </summary>
    [SerializeField]
    private PoolableObject defaultBrick;
    /// <summary>
    /// Type of the very first brick, unless a debug first brick is set.
    /// </summary>
    [SerializeField]
    private PoolableObject emptyBrick;

    private SpawnableElementsFactory spawnableElementsFactory;

    private SpawnableVikingsFactory spawnableVikingsFactory;

    private bool firstSpawn = true;

    private void Awake()
    {
        // Both factories must be on this same GameObject.
        spawnableElementsFactory = gameObject.GetComponent<SpawnableElementsFactory>();
        spawnableVikingsFactory = gameObject.GetComponent<SpawnableVikingsFactory>();
        firstSpawn = true;
    }


    public List<GameObject> InstantiateNewBricks(GameObject lastWorldBrick, int difficultyMax, List<PoolableObject.Types> spawnedBricks)
    {
        // Kept as the result when the filtered array is empty.
        PoolableObject.Types currentType = defaultBrick.PrefabType;

        var bricks = GetFilteredListOfBricks(lastWorldBrick, difficultyMax, spawnedBricks);

        // Random brick selection
        if (bricks.Length > 0)
        {
            int newBrickIndex = RandomNumberGenerator.GetRandomInt(0, bricks.Length);
            currentType = bricks[newBrickIndex].PrefabType;
        }

        // The first call replaces the random pick with the debug first brick in debug mode,
        // otherwise with the empty brick.
        if (firstSpawn)
        {
            if(GamePlayVariables.Instance.debugMode && GamePlayVariables.Instance.firstBrickInstantiate != null)
            {
                currentType = GamePlayVariables.Instance.firstBrickInstantiate.PrefabType;
            }
            else
            {
                currentType = emptyBrick.PrefabType;
            }
            firstSpawn = false;
        }

        // Checked after the first-spawn choice, so in debug mode this override wins on every call,
        // the first included.
        if(GamePlayVariables.Instance.onlyBrickInstantiated != null && GamePlayVariables.Instance.debugMode)
        {
            currentType = GamePlayVariables.Instance.onlyBrickInstantiated.PrefabType;
        }

        // Instantiate new Bricks and all that are required
        List<PoolableObject.Types> newSpawnedBricks = new List<PoolableObject.Types>();
        // The fresh list tracks types built during this call, so a requirement shared by several
        // bricks is built only once.
        return InstantiateNewBrickAndRequiredBricks(currentType, spawnedBricks, newSpawnedBricks);
    }

    public void InitBrickContent(GameObject newBrick)
    {
        GenerateRandomSpawnableElementsOnBrick(newBrick);
    }


    public void PoolBrick(GameObject brick)
    {
        Transform childSpawnableElements = brick.transform.Find("SpawnableElementsContainer");
        // Bricks without a SpawnableElementsContainer skip element and projectile cleanup; those
        // with one must carry a ProjectilesInBrickManager.
        if (childSpawnableElements != null)
        {
            Transform elementsTransform = childSpawnableElements.Find("Elements");

            if (elementsTransform != null)
            {
                // Walks backwards so indices stay valid if pooling an element detaches it from
                // Elements.
                for (int i = elementsTransform.childCount - 1; i >= 0; --i)
                {
                    GameObject element = elementsTransform.GetChild(i).gameObject;
                    spawnableElementsFactory.RemoveElement(element);
                }
            }

            // Pooling brick projectiles
            brick.GetComponent<ProjectilesInBrickManager>().RemoveProjectilesInBrick();
        }

        // Bricks whose name contains Tutorial go back to the tutorial pool, all others to the main
        // brick pool.
        if(brick.gameObject.name.IndexOf("Tutorial") != -1)
            PoolManager.Instance.BrickTutorialPool.PoolObject(brick);
        else
        	PoolManager.Instance.BrickPool.PoolObject(brick);
    }
    
    /// <summary>
    /// Depth first: each missing requirement, with its own requirements, is put in the result
    /// before the brick that needs it, so it is placed earlier. With A requiring B, B requiring C
    /// and none spawned yet, the result is [C, B, A]. A type already in spawnedBricks or
    /// newSpawnedBricks is not built again.
    /// </summary>
    List<GameObject> InstantiateNewBrickAndRequiredBricks(PoolableObject.Types brickType, List<PoolableObject.Types> spawnedBricks, List<PoolableObject.Types> newSpawnedBricks)
    {
        List<GameObject> bricksToPosition = new List<GameObject>();
        // The brick is taken from the pool first because RequiredBricks is read from the pooled
        // instance.
        GameObject newBrick = PoolManager.Instance.BrickPool.GetObjectForType(brickType, false);
        WorldBrickDefinition brickDefinition = newBrick.GetComponent<WorldBrickDefinition>();
        
        // Check if type brick has required bricks that are not in spawned bricks for the level
        foreach (PoolableObject.Types requiredBrickType in brickDefinition.RequiredBricks)
        {
            if (!spawnedBricks.Contains(requiredBrickType) && !newSpawnedBricks.Contains(requiredBrickType))
            {
                // Then instantiate it !
                bricksToPosition.AddRange(InstantiateNewBrickAndRequiredBricks(requiredBrickType, spawnedBricks, newSpawnedBricks));
            }
        }

        newSpawnedBricks.Add(brickType);

        // Instantiate brick
        newBrick.transform.position = Vector3.zero;
        // Added last so it follows its requirements in placement order.
        bricksToPosition.Add(newBrick);

        return bricksToPosition;
    }

    #region Spawnable elements

    /// <summary>
    /// Points must exist whenever the container does, since it is used without a check; each
    /// element spawn point under it may produce one element under Elements.
    /// </summary>
    void GenerateRandomSpawnableElementsOnBrick(GameObject brick)
    {
        Transform childSpawnableElements = brick.transform.Find("SpawnableElementsContainer");
        if (childSpawnableElements != null)
        {
            Transform spawnPointsTransform = childSpawnableElements.Find("Points");
            Transform elementsTransform = childSpawnableElements.Find("Elements");

            WorldBrickSpawnElementParameters[] spawnPoints = spawnPointsTransform.GetComponentsInChildren<WorldBrickSpawnElementParameters>();
            foreach (WorldBrickSpawnElementParameters spawnPointParameters in spawnPoints)
            {
                GameObject spawnPoint = spawnPointParameters.gameObject;

                GameObject newElement = spawnableElementsFactory.SpawnNewElement(spawnPoint.GetComponent<WorldBrickSpawnElementParameters>());

                if (newElement != null)
                {
                    // Parented with local values kept; the position set below then places it in
                    // world space.
                    newElement.transform.SetParent(elementsTransform, false);

                    IElementPositioning elementPosition = newElement.GetComponent<IElementPositioning>();
                    GroundedElement elementGrounded = newElement.GetComponent<GroundedElement>();

                    // An IElementPositioning component positions the element from the spawn point;
                    // otherwise it takes the point's position.
                    if (elementPosition != null)
                    {
                        elementPosition.PositionElement(spawnPoint.transform);
                    }
                    else
                    {
                        newElement.transform.position = spawnPoint.transform.position;
                    }

                    if (elementGrounded != null)
                        elementGrounded.activateReplacement = true;
                }
            }
        }
    }

    #endregion

    #region Spawnable vikings

    /// <summary>
    /// Same walk as the element version but for viking spawn points, with types in currentVikings
    /// excluded.
    /// </summary>
    void SpawnVikingIfPossible(GameObject brick, PoolableObject.Types[] currentVikings)
    {
        Transform childSpawnableElements = brick.transform.Find("SpawnableElementsContainer");

        if (childSpawnableElements != null)
        {
            Transform spawnPointsTransform = childSpawnableElements.Find("Points");
            Transform vikingsTransform = childSpawnableElements.Find("Vikings");

            WorldBrickSpawnVikingParameters[] spawnPoints = spawnPointsTransform.GetComponentsInChildren<WorldBrickSpawnVikingParameters>();

            foreach (WorldBrickSpawnVikingParameters spawnPointParameters in spawnPoints)
            {
                GameObject spawnPoint = spawnPointParameters.gameObject;
                GameObject newViking = spawnableVikingsFactory.SpawnNewViking(spawnPoint.GetComponent<WorldBrickSpawnVikingParameters>(), currentVikings);
                if (newViking != null)
                {
                    // Positioned before parenting; SetParent keeps the world position by default.
                    newViking.transform.position = spawnPoint.transform.position;
                    newViking.transform.SetParent(vikingsTransform);

                    GenericCharacterStateController characterStateController = newViking.GetComponent<GenericCharacterStateController>();
                    // Each spawned viking must have a GenericCharacterStateController and is asked
                    // to enter the waiting state.
                    characterStateController.TryStateChange(GenericCharacterStateController.CharacterStates.waiting);
                }
            }
        }

    }
    #endregion

    /// <summary>
    /// Returns candidate prefabs, with repeats acting as weights. Each pass accepts difficulty from
    /// difficultyMax - diff up to difficultyMax, plus -1 at any level, and the window widens by one
    /// per pass until a pass yields a candidate or diff exceeds difficultyMax. With difficultyMax 5
    /// and baseDifficultyDelta 2, passes accept 3..5, then 2..5, down to 0..5.
    /// </summary>
    private PoolableObject[] GetFilteredListOfBricks(GameObject lastWorldBrick, int difficultyMax, List<PoolableObject.Types> spawnedBricks)
    {
        List<PoolableObject> bricks = new List<PoolableObject>();
        PoolableObject[] objectPrefabs = PoolManager.Instance.BrickPool.objectPrefabs;

        for (int diff = Mathf.Min(difficultyMax, GamePlayVariables.Instance.baseDifficultyDelta); bricks.Count == 0 && difficultyMax - diff >= 0; diff++)
        {
            // Get all bricks that can be instantiated
            for (int i = 0; i < objectPrefabs.Length; ++i)
            {
                PoolableObject poolableObject = objectPrefabs[i];
                GameObject worldObject = poolableObject.gameObject;

                // Check Brick is instantiable
                WorldBrickDefinition worldObjectDefinition = worldObject.GetComponent<WorldBrickDefinition>();
                if (!worldObjectDefinition.CanBeInstantiated)
                    continue;
                
                // Check brick has correct difficulty
                if (worldObjectDefinition.Difficulty != -1
                    && (worldObjectDefinition.Difficulty > difficultyMax
                        || worldObjectDefinition.Difficulty < difficultyMax - diff))
                {
                    continue;
                }

                // Check that brick has correct situation behind
                if (lastWorldBrick.GetComponent<PoolableObject>() != null
                    && worldObject.GetComponent<PoolableObject>().PrefabType == lastWorldBrick.GetComponent<PoolableObject>().PrefabType
                    && !worldObjectDefinition.CanFollowItself)
                {
                    continue;
                }

                // Check brick has correct position
                // Step 1 : last world brick bottom point to world space
                Vector2[] lastWorldBrickExtremities = lastWorldBrick != null ? lastWorldBrick.GetComponent<BrickSizeCalculator>().CalculateBrickExtremities() : new Vector2[] { new Vector2 (0,0), new Vector2 (0,0)};
                // The last extremity is the exit point where the next brick's first extremity will
                // be attached.
                Vector2 lastWorldBrickTheoreticalBottomExtremity = lastWorldBrickExtremities[lastWorldBrickExtremities.Length - 1];
                float lastWorldBrickAbsoluteBottomExtremity = lastWorldBrick.transform.TransformPoint(new Vector3(lastWorldBrickTheoreticalBottomExtremity.x, lastWorldBrickTheoreticalBottomExtremity.y)).y;

                // Step 2 : new world brick height to world space
                Vector2[] newWorldBrickExtremities = worldObject.GetComponent<BrickSizeCalculator>().CalculateBrickExtremities();
                // Signed vertical change from the new brick's first to its last extremity; a brick
                // that would end below world y 0 is rejected, e.g. an exit at y 2 with a change of
                // -3 gives -1.
                float newWorldBrickAbsoluteHeight = newWorldBrickExtremities[newWorldBrickExtremities.Length - 1].y - newWorldBrickExtremities[0].y;

                // Step 3 : Do the math
                if (lastWorldBrickAbsoluteBottomExtremity + newWorldBrickAbsoluteHeight < 0)
                {
                    continue;
                }

                // Add brick to possible bricks
                PoolableObject worldObjectPoolable = worldObject.GetComponent<PoolableObject>();
                // Added once, and twice more if its type has not spawned in this level, so with
                // spawned A and new B the array is [A, B, B, B].
                bricks.Add(worldObjectPoolable);

                // Add the possibility to spawn new bricks to encourage if not already spawned
                if (!spawnedBricks.Contains(worldObjectPoolable.PrefabType))
                {
                    bricks.Add(worldObjectPoolable);
                    bricks.Add(worldObjectPoolable);
                }
            }
        }

        return bricks.ToArray();
    }

    /// <summary>
    /// True when every required type appears in currentObjects, and for an empty requirement array;
    /// each search stops at the first match and the outer loop at the first missing type.
    /// </summary>
    bool ArePoolableObjectsRequirementsMet(PoolableObject.Types[] requiredObjects, PoolableObject.Types[] currentObjects)
    {
        bool isValid = true;

        foreach (PoolableObject.Types requiredObject in requiredObjects)
        {
            bool isCorrectType = false;
            foreach (PoolableObject.Types currentType in currentObjects)
            {
                if (requiredObject == currentType)
                {
                    isCorrectType = true;
                    break;
                }
            }

            if (!isCorrectType)
            {
                isValid = false;
                break;
            }
        }

        return isValid;
    }
}
