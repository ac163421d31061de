/*
 * Checks the power-ups picked up during a run. Each one shows a HUD timer read back from
 * GameHost.State. TNT arrows explode and kill in an area, bullet time halves world speed and audio
 * pitch, multiple shot fires three arrows, and the guide gives a longer preview that does not
 * fade. StartRunOn fixes which brick comes first. WalkIntoPowerUp advances frame by frame until
 * the state lists power-ups and returns the timer text that PowerUpTimers extracts. WorldScroll
 * measures scrolling by watching the newest brick's x position over a wait.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;
using Types = PoolableObject.Types;

public class PowerUpTests
{
    static ArcherCharacterStateController Hero { get { return (ArcherCharacterStateController)Kit.Field(TestGame.Game, "m_viking"); } }

    /// <summary>The arrows in flight.</summary>
    static Transform Arrows { get { return ((GameObject)Kit.Field(Hero.GetComponent<ArcherBowScript>(), "arrowContainer")).transform; } }

    /// <summary>
    /// Starts a run whose first brick after the start is that one and every later one empty (the
    /// debug brick choice of GamePlayVariables).
    /// </summary>
    static void StartRunOn(Types brick)
    {
        TestGame.OnlyBrick(brick);
        TestGame.StartRun();
        // The order matters: the requested brick is in place when the run starts, and replacing
        // onlyBrickInstantiated right after only affects bricks spawned later.
        GamePlayVariables.Instance.onlyBrickInstantiated = GameScene.Prefab(Types.Brick_1_Empty);
    }

    /// <summary>Runs until the hero touches a power-up; returns what the HUD timer shows.</summary>
    static string WalkIntoPowerUp()
    {
        // The loop is capped at 10 s of game time, so a run that never reaches a power-up returns
        // the empty timer text instead of looping forever.
        float until = Time.time + 10f;
        while (!GameHost.State().Contains("power-ups") && Time.time < until)
        {
            Host.RunFrame();
        }
        return PowerUpTimers();
    }

    /// <summary>The power-up timers of the HUD, as the screen shows them ("Tnt 8.0s").</summary>
    static string PowerUpTimers()
    {
        // Without Multiline, $ anchors at the end of the whole state text, so the capture takes
        // everything after 'power-ups: ' to the end; with no match, the empty string means no
        // power-up is active.
        Match m = Regex.Match(GameHost.State(), @"power-ups: (.*)$");
        return m.Success ? m.Groups[1].Value : string.Empty;
    }

    /// <summary>How far the world scrolls in that time, from the newest brick.</summary>
    static float WorldScroll(float seconds)
    {
        // FindLast(b => true) takes the last element of currentWorldBricks, the newest brick; on
        // an empty list it returns null and .transform throws.
        Transform brick = Object.FindObjectOfType<WorldBrickSpawner>().currentWorldBricks.FindLast(b => true).transform;
        float x = brick.position.x;
        GameHost.Wait(seconds);
        // Bricks move left, so the start x minus the end x is the positive distance scrolled, e.g.
        // 12.0 then 7.0 gives 5.0.
        return x - brick.position.x;
    }

    [Fact]
    public void TouchingAPowerUpStartsItsEffectWithAHudTimerThatEndsAfterItsShopLevelDuration()
    {
        TestGame.FreshInstall();
        GamePlayVariables.Instance.TntLvl = 1;
        StartRunOn(Types.Brick_2_FlyingBird_Tnt);
        Assert.Equal(string.Empty, PowerUpTimers());

        // Shop level 1: 8 seconds rather than the 6 of level 0.
        Assert.Equal("Tnt 8.0s", WalkIntoPowerUp());
        float touched = Time.time;
        // Drag pulls and releases at once, so the first child of the arrow container is the arrow
        // just fired.
        GameHost.Drag(-200f, -60f);
        Assert.True(Arrows.GetChild(0).GetComponent<ArrowWeaponController>().isTntArrow);
        ExplosionFx blast = null;
        // Looks for an ExplosionFx each frame for up to 2 s after the pickup, since the arrow has
        // to fly and hit before the blast exists.
        while (blast == null && Time.time < touched + 2f)
        {
            Host.RunFrame();
            blast = Object.FindObjectOfType<ExplosionFx>();
        }
        Assert.NotNull(blast);

        // Waits until 7.5 s after the pickup, so the 8-second timer shows 0.5 s left; 0.6 s more
        // takes it past its end and the timer text disappears.
        GameHost.Wait(touched + 7.5f - Time.time);
        Assert.Equal("Tnt 0.5s", PowerUpTimers());
        GameHost.Wait(0.6f);
        Assert.Equal(string.Empty, PowerUpTimers());
        GameHost.Drag(-200f, -60f);
        Assert.False(Arrows.GetChild(0).GetComponent<ArrowWeaponController>().isTntArrow);
    }

    [Fact]
    public void BulletTimeSlowsTheWorldAndTheMusicUntilItEnds()
    {
        TestGame.FreshInstall();
        StartRunOn(Types.Brick_2_SmallGuardFlyingBird_Slow);
        // The music source sits on the loop layer manager, and the world's source is found on or
        // above the WorldStateController.
        AudioSource music = ((LoopLayerManager)Kit.Field(TestGame.Game, "loopLayerManager")).GetComponent<AudioSource>();
        AudioSource world = Object.FindObjectOfType<WorldStateController>().GetComponentInParent<AudioSource>();

        Assert.Equal("BulletTime 10.0s", WalkIntoPowerUp());
        float touched = Time.time;
        // The guard behind the power-up goes down to a flat shot.
        GameHost.Drag(-300f, 0f);
        // 1.5 s after the pickup, pitch and scrolling are measured; the last argument of
        // Assert.Equal is the number of decimal places compared.
        GameHost.Wait(touched + 1.5f - Time.time);
        Assert.Equal(0.5f, music.pitch, 2);
        Assert.Equal(0.5f, world.pitch, 2);
        // Half the normal world speed: with a WorldSpeed of 5 units per second, WorldScroll(1f)
        // must return about 2.5.
        Assert.Equal(GameScene.WorldSpeed * 0.5f, WorldScroll(1f), 1);

        // 11 s after the pickup is past the 10-second timer, so the HUD timer, pitch and speed
        // must all be back to normal.
        GameHost.Wait(touched + 11f - Time.time);
        Assert.Equal(string.Empty, PowerUpTimers());
        Assert.Contains("walking", GameHost.State());
        Assert.Equal(1f, music.pitch, 2);
        Assert.Equal(1f, world.pitch, 2);
        Assert.Equal(GameScene.WorldSpeed, WorldScroll(1f), 1);
    }

    [Fact]
    public void MultipleShotFiresAFanOfThreeArrowsWithThreePreviews()
    {
        TestGame.FreshInstall();
        StartRunOn(Types.Brick_4_Platforms);

        Assert.Equal("MultipleShot 6.0s", WalkIntoPowerUp());
        // Draw holds the pull, so Bow() can report all three previews, each with
        // predictionPointsNumber dots.
        GameHost.Draw(-200f, -100f);
        string drawn = GameHost.Bow();
        foreach (string path in new[] { "MainTrajectoryPointsContainer", "SecondaryTrajectoryPointsContainer1", "SecondaryTrajectoryPointsContainer2" })
        {
            Assert.Contains("preview " + path + ": " + GamePlayVariables.Instance.predictionPointsNumber + " dots", drawn);
        }
        GameHost.Release();

        Assert.Equal(3, Arrows.childCount);
        List<float> angles = new List<float>();
        foreach (Transform arrow in Arrows)
        {
            ArcherArrowCustomPhysic flight = arrow.GetComponent<ArcherArrowCustomPhysic>();
            // The launch angle in degrees comes from the vertical force over the horizontal speed;
            // sorting orders the fan from lowest to highest.
            angles.Add(Mathf.Atan2(flight.AppliedVerticalForce, flight.AppliedHorizontalSpeed) * Mathf.Rad2Deg);
        }
        angles.Sort();
        // Pulled back along (2, 1): 26.6 degrees, and 10 degrees to each side.
        Assert.Equal(16.6f, angles[0], 0);
        Assert.Equal(26.6f, angles[1], 0);
        Assert.Equal(36.6f, angles[2], 0);
    }

    [Fact]
    public void TheGuideShowsTheWholePathAtFullStrength()
    {
        TestGame.FreshInstall();
        StartRunOn(Types.Brick_3_BigGuard_Guide);
        // The preview container is kept so its dots' alpha can be read after the guide is picked
        // up.
        GameObject path = (GameObject)Kit.Field(Hero.GetComponent<ArcherTrajectoryPrediction>(), "mainTrajectoryPointContainer");

        // Without it the dots fade out along the path.
        GameHost.Draw(-200f, -100f);
        Assert.Contains("preview MainTrajectoryPointsContainer: " + GamePlayVariables.Instance.predictionPointsNumber + " dots", GameHost.Bow());
        GameHost.Release();

        Assert.Equal("Guide 6.0s", WalkIntoPowerUp());
        GameHost.Draw(-200f, -100f);
        Assert.Contains("preview MainTrajectoryPointsContainer: " + GamePlayVariables.Instance.GuidedShotPowerUpNbPredicitonPoints + " dots", GameHost.Bow());
        // With the guide, every dot keeps baseTrajectoryPointAlpha, compared exactly, instead of
        // fading along the path.
        foreach (Transform dot in path.transform)
        {
            Assert.Equal(GamePlayVariables.Instance.baseTrajectoryPointAlpha, dot.GetComponent<SpriteRenderer>().color.a);
        }
        GameHost.Release();
    }

    [Fact]
    public void ATntBlastHitsEveryEnemyAroundReportsTheMultiKillAndItsFxGoesBackToItsPool()
    {
        TestGame.FreshInstall();
        StartRunOn(Types.Brick_2_FlyingBird_Tnt);
        WalkIntoPowerUp();
        // Five guards bunched on the ground ahead.
        for (int i = 0; i < 5; i++)
        {
            // Guards come straight from the spawnable pool and are placed on the ground at x = 7,
            // 7.5, 8, 8.5 and 9.
            GameObject guard = PoolManager.Instance.SpawnableElementPool.GetObjectForType(Types.Enemy_SmallGuard, false);
            guard.transform.position = new Vector3(7f + 0.5f * i, GameScene.GroundY, 0f);
        }

        // A flat shot into the first: the blast takes them all.
        GameHost.Drag(-300f, 0f);
        ExplosionFx blast = null;
        float until = Time.time + 1f;
        while (blast == null && Time.time < until)
        {
            Host.RunFrame();
            blast = Object.FindObjectOfType<ExplosionFx>();
        }
        Assert.NotNull(blast);
        GameHost.Wait(0.2f);
        Assert.Equal(5, Regex.Matches(GameHost.Ahead(), "SmallGuard dead").Count);
        int steps;
        // TryGetValue fails the test with its message when the achievement was never reported,
        // before the step count is compared.
        Assert.True(StandInGameService.AchievementSteps.TryGetValue("YOUR_ACHIEVEMENT_ID_KILL_ARROW_LVL1", out steps), "kill_arrow_lvl1 reported");
        Assert.Equal(4, steps);

        // The blast's animation ends: it is back in the pool of effects, for the next one.
        GameHost.Wait(0.5f);
        // The same ExplosionFx object, now inactive and parented under FxPool, shows it went back
        // to the pool rather than being destroyed.
        Assert.False(blast.gameObject.activeSelf);
        Assert.Equal("FxPool", blast.transform.parent.name);
    }

    [Fact]
    public void TouchingTheSamePowerUpAgainRestartsItsTimer()
    {
        TestGame.FreshInstall();
        // Every brick holds a TNT power-up, 24 units (4.8 seconds) apart.
        GamePlayVariables.Instance.debugMode = true;
        // Unlike StartRunOn, nothing switches onlyBrickInstantiated back to the empty brick after
        // the start.
        GamePlayVariables.Instance.onlyBrickInstantiated = GameScene.Prefab(Types.Brick_2_FlyingBird_Tnt);
        TestGame.StartRun();

        Assert.Equal("Tnt 6.0s", WalkIntoPowerUp());
        GameHost.Wait(1f);
        float until = Time.time + 5f;
        // The first pickup was at least 1 s earlier, so a timer reading 6.0s again can only come
        // from touching the next TNT power-up.
        while (PowerUpTimers() != "Tnt 6.0s" && Time.time < until)
        {
            Host.RunFrame();
        }
        Assert.Equal("Tnt 6.0s", PowerUpTimers());

        // Past the end of the first: the second goes on.
        GameHost.Wait(2f);
        // About 4.8 + 2 = 6.8 s after the first pickup, past its 6 s, the restarted timer shows
        // 4.0s and TNT arrows still fire.
        Assert.Equal("Tnt 4.0s", PowerUpTimers());
        GameHost.Drag(-200f, -60f);
        Assert.True(Arrows.GetChild(0).GetComponent<ArrowWeaponController>().isTntArrow);
    }
}
