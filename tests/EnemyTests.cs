/*
 * Brings enemies up through seeded runs or straight from the pool and checks how they take hits
 * and act. It covers body and head damage, kills with their points, coins and counters, the
 * damaged pause after a double hit, a spitter's shots going back to their pool, and a crow's dive.
 * State reads the controller's currentState through Kit.Field. Nearest picks the closest enemy of
 * a type to the right of x = 0, so a test can follow one enemy while the world scrolls. OnlyBrick
 * limits the level to one brick so that its enemy comes up at a known time.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Types = PoolableObject.Types;

/// <summary>
/// An arrow damages an enemy by its head or body, kills it at zero hit points for points and
/// coins; enemies spit at, or charge at, the hero.
/// </summary>
public class EnemyTests
{
    static EnemyStateController.EnemyStates State(EnemyStateController enemy)
    {
        return (EnemyStateController.EnemyStates)Kit.Field(enemy, "currentState");
    }

    static T Nearest<T>() where T : EnemyStateController
    {
        // Only enemies with x above 0 count, ordered by x; First throws when there is none, which
        // fails the test.
        return Object.FindObjectsOfType<T>().Where(e => e.transform.position.x > 0f).OrderBy(e => e.transform.position.x).First();
    }

    [Fact]
    public void AnArrowInTheBodyKillsAGuardForItsPointsAndACoin()
    {
        TestGame.FreshInstall();
        TestGame.StartRun();
        GameHost.Wait(7f);
        // At 7 s the next enemy is a SmallGuard, 14.9 units ahead on the ground line.
        Assert.Contains("ahead: SmallGuard (14.9, 0.0)", GameHost.Screen());

        GameHost.Drag(-150f, -25f);
        GameHost.Wait(1f);
        string screen = GameHost.Screen();
        Assert.Contains("SmallGuard dead", screen);
        Assert.Contains("PointsFeedback(Clone)/Scale/Label: +10", screen);
        Assert.Contains("coins: 1 (total 0)", screen);
        // The kill gives 10 points, one run coin with the saved total still at 0, and one kill on
        // the counter.
        Assert.Equal(10, TestGame.ActionPoints);
        Assert.Equal(1, TestGame.Scoring.killRunCounter);
    }

    [Fact]
    public void ABigGuardStandsTwoArrowsAndAHeadshotKillsItForItsHeadPoints()
    {
        TestGame.FreshInstall();
        TestGame.OnlyBrick(Types.Brick_3_BigGuard_Guide);
        TestGame.StartRun();
        GameHost.Wait(4f);
        EnemyStateController guard = Nearest<EnemyStateController>();
        HitPoints hitPoints = guard.GetComponent<HitPoints>();

        for (int hit = 1; hit <= 2; hit++)
        {
            GameHost.Drag(-150f, -30f);
            GameHost.Wait(0.5f);
            Assert.NotEqual(EnemyStateController.EnemyStates.dead, State(guard));
            // With three hit points, each body arrow takes one away, scores nothing and leaves the
            // guard alive: 2 left after the first, 1 after the second.
            Assert.Equal(3 - hit, hitPoints.RemainingHitPoints);
            Assert.Equal(0, TestGame.ActionPoints);
        }

        // This shot is aimed higher, at the head, so the third arrow kills.
        GameHost.Drag(-150f, -65f);
        GameHost.Wait(0.5f);
        Assert.Equal(EnemyStateController.EnemyStates.dead, State(guard));
        // 30 head points, a quick shot (x1.5) and the combo's 5%.
        Assert.Equal(47, TestGame.ActionPoints);
        Assert.Equal(1, TestGame.Scoring.headRunCounter);
        Assert.Equal(1, TestGame.Scoring.currentCoin);
        Assert.Contains("ShotDetail(Clone)[1]/Label: Quick Head  Shot", GameHost.Screen());
    }

    [Fact]
    public void AGuardHitTwiceInARowStandsAgainAfterItsDamage()
    {
        TestGame.FreshInstall();
        // Taken from the pool without activating it, and placed on the ground 8 units ahead with 3
        // hit points. It is then disabled and enabled again, so Unity runs its scripts' OnDisable
        // and OnEnable with these values in place.
        GameObject guard = PoolManager.Instance.SpawnableElementPool.GetObjectForType(Types.Enemy_MediumGuard, false);
        guard.transform.position = new Vector3(8f, GameScene.GroundY, 0f);
        guard.GetComponent<HitPoints>().nbHitPoints = 3;
        guard.SetActive(false);
        guard.SetActive(true);
        EnemyStateController controller = guard.GetComponent<EnemyStateController>();
        GameHost.Wait(0.1f);

        // Two arrows of one volley in its body.
        EnemyBodyTakeDamage body = guard.GetComponentInChildren<EnemyBodyTakeDamage>();
        // Calling the body's damage handler twice in a row stands for the two arrows, with no
        // physics involved.
        body.OnEnemyDamagedByCharacter();
        body.OnEnemyDamagedByCharacter();
        Assert.Equal(EnemyStateController.EnemyStates.damaged, State(controller));
        GameHost.Wait(1f);
        // After a second in the damaged state the guard is stopped, with 3 - 2 = 1 hit point left.
        Assert.Equal(EnemyStateController.EnemyStates.stopped, State(controller));
        Assert.Equal(1, guard.GetComponent<HitPoints>().RemainingHitPoints);
    }

    [Fact]
    public void ASpitterSpitsAtTheHeroInReachAndItsSpitsBurstWhenItDies()
    {
        TestGame.FreshInstall();
        TestGame.OnlyBrick(Types.Brick_2_Enemy_Spiter);
        // The debug cheat keeps the hero alive through the spikes and spits before the spitter.
        GamePlayVariables.Instance.invincible = true;
        TestGame.StartRun();
        GameHost.Wait(5.9f);
        SpiterEnemyStateController spitter = Nearest<SpiterEnemyStateController>();
        // By 5.9 s the nearest spitter has the hero in reach and is spitting.
        Assert.Equal(EnemyStateController.EnemyStates.spitting, State(spitter));

        GameHost.Drag(-100f, -80f);
        // The spits in flight are collected before the kill so that they can be checked after it.
        List<Transform> spits = GameObject.Find("ProjectileContainer").transform.Cast<Transform>().ToList();
        Assert.Equal(2, spits.Count);
        GameHost.Wait(1f);
        Assert.Equal(EnemyStateController.EnemyStates.dead, State(spitter));
        foreach (Transform spit in spits)
        {
            // A destroyed Unity object compares equal to null, which is what this check catches.
            Assert.True(spit != null, "a spit was destroyed instead of going back to its pool");
            Assert.False(spit.gameObject.activeSelf);
            // Each spit must be inactive and back under ProjectilePool.
            Assert.Equal("ProjectilePool", spit.parent.name);
        }
    }

    [Fact]
    public void ACrowInReachDivesAtTheHero()
    {
        TestGame.FreshInstall();
        TestGame.OnlyBrick(Types.Brick_3_Fall_ChargingCrow);
        TestGame.StartRun();
        GameHost.Wait(5.8f);
        StaticFlyingCrowStateController crow = Nearest<StaticFlyingCrowStateController>();
        Vector3 perched = crow.transform.position;
        // The crow waits perched; within half a second it switches to charging and drops more than
        // half a unit, and 0.6 s later its hit has damaged the hero.
        Assert.Equal(EnemyStateController.EnemyStates.stopped, State(crow));

        GameHost.Wait(0.5f);
        Assert.Equal(EnemyStateController.EnemyStates.charging, State(crow));
        Assert.True(crow.transform.position.y < perched.y - 0.5f);
        GameHost.Wait(0.6f);
        Assert.Contains("hero: Nott damaged", GameHost.State());
    }
}
