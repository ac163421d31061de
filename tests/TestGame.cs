using Prime31;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SocialPlatforms;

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
        Random.InitState(1);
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

    public static GameManager Game { get { return Object.FindObjectOfType<GameManager>(); } }
}
