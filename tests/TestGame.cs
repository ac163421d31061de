using System.Collections.Generic;
using Prime31;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SocialPlatforms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game's scene as the host builds it, on a fresh install.</summary>
static class TestGame
{
    public const string PlayButton = "MenuUI/MainMenu/PlayButton";

    /// <summary>Forgets every object, saved value and service record, then loads the scene.</summary>
    public static void FreshInstall(bool tutorialSeen = true)
    {
        Host.Reset();
        PlayerPrefs.DeleteAll();
        P31Prefs.removeAll();
        StandInGameService.Clear();
        Advertisement.ResetShownCounts();
        Application.HasQuit = false;
        GameScene.Seed = 0;
        if (tutorialSeen)
        {
            PlayerPrefs.SetInt("TUTORIAL_ALREADY_SEEN_PREF", 1);
        }
        GameScene.Load();
        GameHost.Wait(3f);
    }

    /// <summary>From the menu, the play button starts a run.</summary>
    public static void StartRun()
    {
        GameHost.Click(PlayButton);
        GameHost.Wait(1f);
    }

    /// <summary>In the seeded run, shooting straight ahead from 7.6 s on kills the first three
    /// guards by the 30th meter.</summary>
    public static void ShootTheFirstGuards()
    {
        for (int i = 0; i < 12; i++)
        {
            GameHost.Drag(-200, 0);
            GameHost.Wait(0.3f);
        }
    }

    /// <summary>Once the first guards are shot down, the hero runs on until it falls into a gap.</summary>
    public static void ShootTheGuardsUntilTheFall()
    {
        GameHost.Wait(7.6f);
        ShootTheFirstGuards();
        GameHost.Wait(16f);
    }

    /// <summary>The lines logged while the action runs.</summary>
    public static List<string> Logged(System.Action action)
    {
        List<string> lines = new List<string>();
        Application.LogCallback keep = (text, stack, type) => lines.Add(text);
        Application.logMessageReceived += keep;
        try { action(); } finally { Application.logMessageReceived -= keep; }
        return lines;
    }

    /// <summary>The designer's debug choice: every brick after the start is this one.</summary>
    public static void OnlyBrick(PoolableObject.Types brick)
    {
        GamePlayVariables.Instance.debugMode = true;
        GamePlayVariables.Instance.onlyBrickInstantiated = GameScene.Prefab(brick);
    }

    public static ScoringModel Scoring { get { return Game.GetComponent<ScoringModel>(); } }

    /// <summary>The points won by actions: the score less the point a time tick adds.</summary>
    public static int ActionPoints { get { return Scoring.currentScore - Scoring.distanceRunCounter; } }

    public static GameManager Game { get { return Object.FindObjectOfType<GameManager>(); } }
}
