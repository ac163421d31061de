/*
 * Plays runs on a fresh install and checks the world of a run. The main spawner's
 * currentWorldBricks must lie end to end and reach past the right edge of the camera view. A brick
 * left behind is deactivated and moved under BrickPool, and it takes any arrows stuck in it to
 * ProjectilePool. The tests also check that an enemy pushed below the world dies without scoring,
 * that SpawnableElementsPool keeps each prefab's clones in its own slot, and that
 * RandomNumberGenerator spreads floats evenly.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The world of a run (and the wiring of what its bricks bring): bricks laid end to end
/// ahead of the camera and pooled behind it, what falls out of the world, what is left in a brick.
/// </summary>
public class WorldTests
{
    static WorldBrickSpawner Spawner
    {
        // FindObjectsOfType also returns TutorialBrickSpawner objects, so they are filtered out;
        // Single throws unless exactly one other spawner remains.
        get { return Object.FindObjectsOfType<WorldBrickSpawner>().Single(s => !(s is TutorialBrickSpawner)); }
    }

    /// <summary>
    /// The world x of a brick's two ends.
    /// </summary>
    static Vector2 Ends(GameObject brick)
    {
        // The extremities are in the brick's local space, and TransformPoint turns them into world
        // x. In the returned vector, x is the brick's first end and y its far end.
        Vector2[] ends = brick.GetComponent<BrickSizeCalculator>().CalculateBrickExtremities();
        return new Vector2(brick.transform.TransformPoint(ends[0]).x, brick.transform.TransformPoint(ends[1]).x);
    }

    static void AssertEndToEndPastTheCamera(List<GameObject> bricks)
    {
        for (int i = 1; i < bricks.Count; i++)
        {
            // Each brick's far end must equal the next brick's first end to 3 decimal places; for
            // example, 12.0004 and 12.0001 both round to 12.000 and pass.
            Assert.Equal(Ends(bricks[i - 1]).y, Ends(bricks[i]).x, 3);
        }
        Vector3 lastEnd = new Vector3(Ends(bricks[bricks.Count - 1]).y, GameScene.GroundY, 0f);
        // A viewport x above 1 means the chain's last end, taken at ground height, lies right of
        // the screen, so no gap can show ahead.
        Assert.True(Camera.main.WorldToViewportPoint(lastEnd).x > 1f);
    }

    [Fact]
    public void ThePlayButtonLaysBricksEndToEndAheadOfTheCameraAndPoolsThoseLeftBehind()
    {
        TestGame.FreshInstall();
        Assert.Contains("Play", GameHost.Screen());
        // Before the run starts, Camera.main is some other camera; StartRun makes the camera named
        // MainCamera the main one.
        Assert.False(Camera.main.name == "MainCamera");
        TestGame.StartRun();
        Assert.Equal("MainCamera", Camera.main.name);
        // This is the spawner's live list, so the checks after the wait see its updates.
        List<GameObject> bricks = Spawner.currentWorldBricks;
        GameObject start = bricks[0];
        Assert.Equal("Brick_Start", start.name);
        Assert.True(bricks.Count >= 2);
        AssertEndToEndPastTheCamera(bricks);

        // After 9 seconds the start brick has scrolled behind the camera and has been recycled.
        GameHost.Wait(9f);
        Assert.DoesNotContain(start, bricks);
        Assert.False(start.activeSelf);
        Assert.Equal("BrickPool", start.transform.parent.name);
        Assert.True(bricks.Count >= 3);
        AssertEndToEndPastTheCamera(bricks);
        Assert.Contains("hero: Nott walking | world: moving | run", GameHost.State());
    }

    [Fact]
    public void AnEnemyFallingThroughTheBottomOfTheWorldDiesForNoPoints()
    {
        TestGame.FreshInstall();
        TestGame.StartRun();
        GameHost.Wait(1.5f);
        // The guard checked is the enemy with the smallest x, 1.5 seconds into the run.
        EnemyStateController guard = Object.FindObjectsOfType<EnemyStateController>().OrderBy(e => e.transform.position.x).First();
        ScoringModel scoring = TestGame.Game.GetComponent<ScoringModel>();

        // Moving the guard 8 units down puts it below the bottom of the world.
        guard.transform.position += Vector3.down * 8f;
        GameHost.Wait(0.5f);
        Assert.Equal(EnemyStateController.EnemyStates.dead, (EnemyStateController.EnemyStates)Kit.Field(guard, "currentState"));
        Assert.Equal(1, scoring.killRunCounter);
        // The kill is counted, but the score holds only the distance points and no coin is given.
        Assert.Equal(scoring.distanceRunCounter, scoring.currentScore);
        Assert.Equal(0, scoring.currentCoin);
    }

    [Fact]
    public void ArrowsStuckInTheGroundGoBackToThePoolWithTheirBrick()
    {
        TestGame.FreshInstall();
        TestGame.StartRun();
        GameObject start = Spawner.currentWorldBricks[0];
        for (int i = 0; i < 3; i++)
        {
            // Three upward-back drags fire arrows that stick in the start brick.
            GameHost.Drag(-100f, 100f);
            GameHost.Wait(0.2f);
        }
        // The arrows are collected while they are still children of the brick, because after
        // pooling they sit under ProjectilePool.
        List<Transform> arrows = start.GetComponentsInChildren<ArrowWeaponController>().Select(a => a.transform).ToList();
        Assert.Equal(3, arrows.Count);

        GameHost.Wait(9f);
        Assert.False(start.activeSelf);
        foreach (Transform arrow in arrows)
        {
            Assert.False(arrow.gameObject.activeSelf);
            Assert.Equal("ProjectilePool", arrow.parent.name);
        }
    }

    [Fact]
    public void ThePoolKeepsTheClonesOfTwoPrefabsOfOneTypeInTheirOwnSlots()
    {
        TestGame.FreshInstall();
        GameObject assets = new GameObject("Assets");
        // The parent is inactive, so the two prefabs do not act as live scene objects.
        assets.SetActive(false);
        PoolableObject[] prefabs = new PoolableObject[2];
        for (int i = 0; i < 2; i++)
        {
            prefabs[i] = new GameObject("House" + i).AddComponent<PoolableObject>();
            prefabs[i].PrefabType = PoolableObject.Types.Deco_Element_House;
            prefabs[i].transform.SetParent(assets.transform);
        }
        SpawnableElementsPool pool = new GameObject("Pool").AddComponent<SpawnableElementsPool>();
        pool.objectPrefabs = prefabs;
        pool.amountToBuffer = new[] { 1, 1 };
        // One frame lets the pool start and buffer one clone per prefab.
        Host.RunFrame();

        // Handed out (some made anew) and back: each slot holds the clones of its own prefab.
        List<GameObject> used = new List<GameObject>();
        // Six requests against a buffer of two force new clones to be made.
        for (int i = 0; i < 6; i++)
        {
            used.Add(pool.GetObjectForType(PoolableObject.Types.Deco_Element_House, false));
        }
        used.ForEach(pool.PoolObject);
        // The private slots are read by reflection; slot i lines up with objectPrefabs[i].
        List<PoolableObject>[] slots = (List<PoolableObject>[])Kit.Field(pool, "pooledObjects");
        for (int i = 0; i < 2; i++)
        {
            Assert.NotEmpty(slots[i]);
            // A clone of House0 must be named House0(Clone), so a clone filed under the wrong
            // prefab's slot fails.
            Assert.All(slots[i], clone => Assert.Equal("House" + i + "(Clone)", clone.name));
        }
    }

    [Fact]
    public void TheGamesRandomFloatsSpreadEvenlyOverTheirRange()
    {
        int[] tenths = new int[10];
        for (int i = 0; i < 10000; i++)
        {
            float value = RandomNumberGenerator.GetRandomFloat(0f, 10f);
            Assert.InRange(value, 0f, 10f);
            // Each value falls into a bucket by its integer part; Min puts a value of exactly 10
            // into bucket 9.
            tenths[Mathf.Min((int)value, 9)]++;
        }
        // 10000 samples give about 1000 per bucket, and each bucket may stray by up to 150.
        Assert.All(tenths, count => Assert.InRange(count, 850, 1150));
    }
}
