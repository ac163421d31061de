/*
 * Drives the options menu through GameHost clicks and screen dumps, then checks what each choice
 * does. The music and sound toggles set the master mixer's volume parameters. The control choices
 * carry over to a reloaded scene and a new run. Replay-tutorial makes the next run show the
 * tutorial. Restore purchases reaches the store on Apple platforms only, and Escape closes the
 * popup before the options. Each test starts from TestGame.FreshInstall and opens the menu through
 * OpenOptions.
 */
using System.Collections.Generic;
using MobileJoyPad;
using PaperPlaneTools;
using SimpleInputManager;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

public class OptionsTests
{
    const string Options = "MenuUI/MainMenu/OptionsButton";
    /// <summary>
    /// Ends in a slash so a child name can be appended directly to form the paths that
    /// GameHost.Screen prints.
    /// </summary>
    const string List = "OptionsMenu/List/";

    static void OpenOptions()
    {
        GameHost.Click(Options);
        // Every opening and closing of the menu is followed by this half-second wait, so later
        // clicks and screen checks see the menu after its transition.
        GameHost.Wait(0.5f);
    }

    static float Volume(string parameter)
    {
        float value;
        ((AudioMixer)Kit.Field(TestGame.Game, "masterMixer")).GetFloat(parameter, out value);
        return value;
    }

    [Fact]
    public void TheOptionsSetTheMixerAndTheControlsAreKeptForTheNextLaunch()
    {
        TestGame.FreshInstall();
        OpenOptions();
        // A fresh install starts with music on, so the first click below turns it off.
        Assert.Contains(List + "MusicToggle: [on]", GameHost.Screen());

        GameHost.Click(List + "MusicToggle");
        GameHost.Click(List + "SfxToggle");
        GameHost.Click(List + "InvertTapAreaToggle");
        GameHost.Click(List + "InvertShootToggle");
        GameHost.Click(List + "ShootHelperToggle");
        // -80 dB is the lowest attenuation an AudioMixer parameter takes, and it is the level an
        // off toggle is expected to leave.
        Assert.Equal(-80f, Volume("musicVol"));
        Assert.Equal(-80f, Volume("sfxVol"));
        // Earlier tests in the session may already have raised ShownCount, so only the increase by
        // one from this click is checked.
        int rated = RateBox.ShownCount;
        GameHost.Click(List + "RateButton");
        Assert.Equal(rated + 1, RateBox.ShownCount);

        GameHost.Click("OptionsMenu/BackButton");
        GameHost.Wait(0.5f);
        string menu = GameHost.Screen();
        Assert.Contains("MenuUI/MainMenu/PlayButton/Label: Play", menu);
        Assert.DoesNotContain("OptionsMenu/", menu);

        // The next launch (its mixer back at 0 dB): the sound stays off, the options show what was
        // chosen, and the run plays with it.
        AudioMixer mixer = (AudioMixer)Kit.Field(TestGame.Game, "masterMixer");
        mixer.SetFloat("musicVol", 0f);
        mixer.SetFloat("sfxVol", 0f);
        // Both parameters were just set back to 0, so reading -80 after the scene is rebuilt shows
        // the game reapplied the saved choice at startup.
        Host.Reset();
        GameScene.Load();
        GameHost.Wait(3f);
        Assert.Equal(-80f, Volume("musicVol"));
        Assert.Equal(-80f, Volume("sfxVol"));
        OpenOptions();
        string options = GameHost.Screen();
        Assert.Contains(List + "MusicToggle: [off]", options);
        Assert.Contains(List + "SfxToggle: [off]", options);
        GameHost.Click("OptionsMenu/BackButton");
        GameHost.Wait(0.5f);
        TestGame.StartRun();
        Assert.Equal(0.3f, Object.FindObjectOfType<TapArea>().rectTransform.anchorMax.x, 3);
        Assert.True(InputManager.InvertShootDirection);
        // Draw holds the pull without releasing, so the shoot helper is still on screen for the
        // check, and Release ends the drag afterwards.
        GameHost.Draw(-200f, -100f);
        Assert.Contains("shoot helper: shown", GameHost.Screen());
        GameHost.Release();
    }

    [Fact]
    public void TheReplayTutorialToggleMakesTheNextRunPlayTheTutorial()
    {
        TestGame.FreshInstall();
        OpenOptions();
        Assert.Contains(List + "TutorialToggle: [off]", GameHost.Screen());
        GameHost.Click(List + "TutorialToggle");
        GameHost.Click("OptionsMenu/BackButton");
        GameHost.Wait(0.5f);

        TestGame.StartRun();
        GameHost.Wait(1f);
        Assert.True(GameObject.Find("TutorialCanvas").activeSelf);
        Assert.Contains("TutorialCanvas/JumpHighlight/Text: Tap to jump", GameHost.Screen());
    }

    [Fact]
    public void RestorePurchasesAsksTheStoreOnApplePlatformsOnly()
    {
        TestGame.FreshInstall();
        OpenOptions();
        RuntimePlatform platform = Application.platform;
        try
        {
            // Application.platform is overwritten for the test and restored in finally, so later
            // tests get the real platform back even when an assertion throws.
            Application.platform = RuntimePlatform.Android;
            // TestGame.Logged collects the log lines written while the action runs; on Android no
            // store restore may appear, yet the restored popup still shows.
            List<string> android = TestGame.Logged(() => { GameHost.Click(List + "RestoreButton"); GameHost.Wait(0.2f); });
            Assert.DoesNotContain("UnityPurchasing: restoring transactions", android);
            Assert.Contains("OptionsMenu/InfoPopup/Text: Your purchases have been restored.", GameHost.Screen());
            // The popup is dismissed first, so the iPhone attempt starts from the plain options
            // list.
            GameHost.Click("OptionsMenu/InfoPopup/OkButton");
            GameHost.Wait(0.5f);

            Application.platform = RuntimePlatform.IPhonePlayer;
            List<string> iphone = TestGame.Logged(() => { GameHost.Click(List + "RestoreButton"); GameHost.Wait(0.2f); });
            Assert.Contains("UnityPurchasing: restoring transactions", iphone);
            Assert.Contains("UnityPurchasing: restore finished, nothing to restore", iphone);
        }
        finally
        {
            Application.platform = platform;
        }
    }

    [Fact]
    public void EscapeClosesTheInfoPopupBeforeTheOptions()
    {
        TestGame.FreshInstall();
        OpenOptions();
        GameHost.Click(List + "RestoreButton");
        GameHost.Wait(0.2f);

        // The first Escape may close only the popup opened by the restore click, leaving the
        // options menu with its back button.
        GameHost.Key("Escape");
        GameHost.Wait(0.5f);
        string popupClosed = GameHost.Screen();
        Assert.DoesNotContain("OptionsMenu/InfoPopup", popupClosed);
        Assert.Contains("OptionsMenu/BackButton", popupClosed);

        GameHost.Key("Escape");
        GameHost.Wait(0.5f);
        string menu = GameHost.Screen();
        Assert.DoesNotContain("OptionsMenu/", menu);
        Assert.Contains("MenuUI/MainMenu/PlayButton/Label: Play", menu);
    }
}
