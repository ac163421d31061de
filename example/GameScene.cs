// The game's one scene, laid out in code as the scene file would hold it: every object, component
// and serialized value the scripts expect, with blank placeholder art.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the scene ("Game") and registers it, so SceneManager.LoadScene (the restart) rebuilds it.
/// Tests drive the same scene: GameScene.Load(), then the GameHost commands.
/// </summary>
public static partial class GameScene
{
    public const string SceneName = "Game";

    /// <summary>
    /// The debug checkbox of GamePlayVariables in this scene (the cheat keys and the debug menu).
    /// </summary>
    public static bool DebugMode = false;

    // Scene-wide values shared by the parts of the scene.
    public const float GroundY = 0.84f;
    public const float HeroX = 0f;
    public const float WorldSpeed = 5f;
    public const int ScreenWidth = 1920;
    public const int ScreenHeight = 1080;

    /// <summary>
    /// The seed of the random draws (brick choice, taunts, coin bursts...), so a session replays
    /// the same way; when none is asked for, the game's randomness is left as the game makes it.
    /// </summary>
    public static int? Seed = null;

    /// <summary>
    /// Sets the player's platform values, layers and random seed (when one is asked for),
    /// registers the scene and loads it.
    /// </summary>
    public static void Load()
    {
        Screen.width = ScreenWidth;
        Screen.height = ScreenHeight;
        SetLayers();
        if (Seed.HasValue)
        {
            Random.InitState(Seed.Value);
            // The game's own generator is made unseeded on its first use; it is seeded here instead.
            typeof(RandomNumberGenerator).GetField("_rnd", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)
                .SetValue(null, new System.Random(Seed.Value));
        }
        // A program start has fresh assets; a scene reload keeps them.
        s_mixer = null;
        Host.RegisterScene(SceneName, Build);
        Host.LoadSceneNow(SceneName);
    }

    /// <summary>
    /// The scene builder: the prefab assets first (kept across loads, as assets are), then the scene
    /// roots in the order they wake.
    /// </summary>
    public static void Build()
    {
        BuildPrefabs();

        BuildGamePlayVariables();
        BuildServices();
        BuildPools();
        BuildCameras();
        BuildWorld();
        BuildCanvases();
        BuildHeroes();
        BuildGameManager();

        Kit.ActivateRoots();
    }

    // --- layers ----------------------------------------------------------------------

    static readonly string[] Layers =
    {
        "Ground", "CharacterBodyForDamage", "EnemyBodyForDamage", "EnemyProjectile", "VikingProjectile",
        "OffLimit", "HazardWeapon", "DarkZone", "PowerUp", "EnemyWeapon", "Character", "EnemyDetection"
    };

    /// <summary>
    /// Which layers meet in the trigger pass (the project's layer collision matrix): the hero's
    /// body meets what hurts or serves it, arrows meet what they hit.
    /// </summary>
    static readonly string[][] LayersThatMeet =
    {
        new[] { "CharacterBodyForDamage", "Default", "Ground", "EnemyWeapon", "EnemyDetection", "PowerUp", "DarkZone", "HazardWeapon", "EnemyProjectile" },
        new[] { "VikingProjectile", "EnemyBodyForDamage", "Ground", "OffLimit", "HazardWeapon", "EnemyProjectile" },
        new[] { "EnemyBodyForDamage", "Default" },
        new[] { "EnemyProjectile", "HazardWeapon" },
    };

    static void SetLayers()
    {
        // The project's 2D physics settings: switching a collider off ends its contacts without an
        // exit message (an enemy's agro area goes off while it charges or spits, and must not lose
        // its target by that).
        Physics2D.callbacksOnDisable = false;
        LayerMask.SetLayerName(0, "Default");
        LayerMask.SetLayerName(5, "UI");
        List<int> all = new List<int> { 0, 5 };
        for (int i = 0; i < Layers.Length; i++)
        {
            LayerMask.SetLayerName(8 + i, Layers[i]);
            all.Add(8 + i);
        }
        foreach (int a in all)
        {
            foreach (int b in all)
            {
                Physics2D.IgnoreLayerCollision(a, b, true);
            }
        }
        foreach (string[] row in LayersThatMeet)
        {
            for (int i = 1; i < row.Length; i++)
            {
                Physics2D.IgnoreLayerCollision(Layer(row[0]), Layer(row[i]), false);
            }
        }
    }

    public static int Layer(string name)
    {
        return LayerMask.NameToLayer(name);
    }

    // --- GamePlayVariables ----------------------------------------------------------------------

    static void BuildGamePlayVariables()
    {
        GameObject root = Kit.Root("GamePlayVariables");
        GamePlayVariables v = Kit.Add<GamePlayVariables>(root);

        v.debugMode = DebugMode;
        v.playTutoOnlyOnce = true;
        v.startCoin = 500;
        v.startHookCount = 1;
        v.startBootsCount = 1;

        v.offsetFromCenter = new Vector3(6f, 2.2f, -10f);
        v.downMovementForce = 1f;
        v.minHeightToMoveCameraUp = 4.7f;

        // Heroes in CharacterSelect order: the objectives done each needs (Nott is free).
        v.ObjToUnlocks = Kit.List(0, 3, 6, 10);
        v.lastPlayerCharacterIndex = 0;

        // Finger speed (world units per second) to damping factor of the aim.
        v.LerpDampValueFromTouchSpeedCurve = Kit.Curve(0f, 1f, 20f, 1.5f);
        v.touchLerpDamping = 12f;
        v.deadZoneDistance = 1f;

        // Jump force over time: up at 12, apex at 0.6 s, then falling ever faster down to -14.
        v.JumpVerticalForceOverTimeCurve = JumpCurve(12f);
        v.nottJumpVerticalForceOverTimeCurve = JumpCurve(12f);
        v.crossbowJumpVerticalForceOverTimeCurve = JumpCurve(11f);
        v.berserkJumpVerticalForceOverTimeCurve = JumpCurve(13f);
        v.oldManJumpVerticalForceOverTimeCurve = JumpCurve(11f);
        v.nottTouchForceOnLerpCurve = Kit.Curve(0f, 0f, 1f, 1f);
        v.crossBowTouchForceOnLerpCurve = Kit.Curve(0f, 0f, 1f, 1f);
        v.berserkTouchForceOnLerpCurve = Kit.Curve(0f, 0f, 1f, 1f);
        v.oldManTouchForceOnLerpCurve = Kit.Curve(0f, 0f, 1f, 1f);

        // Shot values per hero (copied into the shared ones when a hero is selected).
        v.minDelayBetweenShots = 0.4f;
        v.forceMultiplier = new Vector2(20f, 20f);
        v.maxBowForce = 40f;
        v.projectileGravityMultiplier = 1f;
        v.nottMinDelayBetweenShots = 0.4f;
        v.nottForceMultiplier = new Vector2(20f, 20f);
        v.nottMaxBowForce = 40f;
        v.nottProjectileGravityMultiplier = 1f;
        v.crossbowMinDelayBetweenShots = 0.3f;
        v.crossbowForceMultiplier = new Vector2(25f, 10f);
        v.crossbowMaxBowForce = 45f;
        v.crossbowProjectileGravityMultiplier = 0.6f;
        v.berserkMinDelayBetweenShots = 0.6f;
        v.berserkForceMultiplier = new Vector2(18f, 18f);
        v.berserkMaxBowForce = 35f;
        v.berserkProjectileGravityMultiplier = 1.2f;
        v.oldManMinDelayBetweenShots = 0.5f;
        v.oldManForceMultiplier = new Vector2(20f, 20f);
        v.oldManMaxBowForce = 40f;
        v.oldManProjectileGravityMultiplier = 1f;

        v.predictionPointsGapFactor = 1f;
        v.baseTrajectoryPointAlpha = 1f;
        v.predictionPointsNumber = 10;
        v.GuidedShotPowerUpNbPredicitonPoints = 15;

        // Level steps: seconds of run for each performance level.
        v.performanceTimeSteps = new[] { 0, 20, 45, 75, 110 };
        v.scoringSteps = Kit.List(0, 20, 50, 100);
        v.feedbackSizes = Kit.List(Vector3.one, Vector3.one * 1.2f, Vector3.one * 1.4f, Vector3.one * 1.6f);
        v.comboLevels = Kit.List(0, 3, 6, 10, 15, 20);
        v.comboBonusLevels = Kit.List(1f, 1.2f, 1.4f, 1.6f, 1.8f, 2f);
        v.feedbackColor = Color.white;
        v.feedbackHeadshotColor = Color.red;
        v.feedbackDarkZoneColor = new Color(0.6f, 0.3f, 1f, 1f);
        v.objectiveColor = Color.yellow;
        v.defaultColor = Color.white;
        v.darkZoneColor = new Color(0.6f, 0.3f, 1f, 1f);

        // Power-up durations by shop level (0 to 4); bullet time uses level 2.
        v.powerUpsDuration = new[] { 6f, 8f, 10f, 12f, 15f };
        v.tntUpgradePrices = Kit.List(200, 400, 800, 1600);
        v.guideUpgradePrices = Kit.List(200, 400, 800, 1600);
        v.tripleUpgradePrices = Kit.List(200, 400, 800, 1600);
        v.hookPrice = 300;
        v.bootsPrice = 300;
        v.rewardedVideoEarnCoin = 300;

        v.WorldMoveDirection = Vector3.left;
        v.WorldSpeed = WorldSpeed;
        v.WorldGravity = 40f;
        v.baseGroundYPos = GroundY;
        v.scoreOnTimeTic = 0.5f;
        v.runTimeMinimumToVideo = 5f;
        v.timeBeforeEndScreen = 1f;
        v.timeBeforeMoveToSky = 1f;
        v.TntExplosionRadius = 6f;
        v.HammerExplosionRadius = 3f;
        v.RefScreenSize = new Vector2(ScreenWidth, ScreenHeight);
    }

    static AnimationCurve JumpCurve(float strength)
    {
        return Kit.Curve(0f, strength, 0.6f, 0f, 1.2f, -strength, 1.4f, -14f);
    }
}
