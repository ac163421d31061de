/*
 * Turns on GameScene.DebugMode and uses the pause debug menu during a run to set invincibility,
 * difficulty and combo and to force a power-up. It also checks that the cheat keys and the debug
 * button do nothing without that mode. DebugMode is reset in finally, so a failing assert does not
 * leave it on for later tests.
 */
using SmartLocalization;
using UnityEngine;
using Xunit;

public class DebugMenuTests
{
    const string DebugMenu = "PauseCanvas/DebugMenu/";

    static void OpenDebugMenu()
    {
        GameHost.Click("PauseCanvas/PauseButton");
        GameHost.Click("PauseCanvas/PauseMenu/DebugButton");
    }

    /// <summary>
    /// Leaves the debug menu first, then the pause menu, to get back to the run.
    /// </summary>
    static void Resume()
    {
        GameHost.Click(DebugMenu + "BackButton");
        GameHost.Click("PauseCanvas/PauseMenu/ResumeButton");
    }

    [Fact]
    public void TheDebugMenuSetsInvincibleDifficultyComboAndForcesAPowerUp()
    {
        GameScene.DebugMode = true;
        try
        {
            TestGame.FreshInstall();
            TestGame.StartRun();
            OpenDebugMenu();
            Assert.Contains(DebugMenu + "Stats: Stats :", GameHost.Screen());
            GameHost.Click(DebugMenu + "InvincibleToggle");
            // An empty reply from Execute is what the test takes as a successful set.
            Assert.Equal(string.Empty, GameHost.Execute("set " + DebugMenu + "DifficultySlider 4"));
            Assert.Equal(string.Empty, GameHost.Execute("set " + DebugMenu + "ComboField 12"));
            Resume();

            GameHost.Wait(1f);
            OpenDebugMenu();
            string menu = GameHost.Screen();
            // Reopening the menu shows that the slider and the field kept their values, and the
            // stats count the forced combo of 12.
            Assert.Contains(DebugMenu + "DifficultySlider: [slider 4]", menu);
            Assert.Contains(DebugMenu + "ComboField: [field 12]", menu);
            Assert.Contains("Run combo           : 12", menu);
            Resume();

            // Without the cheat an enemy kills the hero about 11 s into this run.
            GameHost.Wait(10f);
            // Still walking past the point where the enemy would kill the hero shows that the
            // invincible toggle took effect.
            Assert.Contains("hero: Nott walking | world: moving | run", GameHost.State());

            OpenDebugMenu();
            GameHost.Click(DebugMenu + "TntButton");
            // The forced Tnt starts at 6 s and, once the game is resumed, counts down with game
            // time.
            Assert.Contains("power-ups: Tnt 6.0s", GameHost.State());
            Resume();
            GameHost.Wait(1f);
            Assert.Contains("power-ups: Tnt 5.0s", GameHost.State());
        }
        finally
        {
            GameScene.DebugMode = false;
        }
    }

    [Fact]
    public void TheCheatKeysAndTheDebugButtonActOnlyInDebugMode()
    {
        TestGame.FreshInstall();
        TestGame.StartRun();
        GameHost.Key("W");
        GameHost.Wait(0.5f);
        Assert.Contains("world: moving", GameHost.State());
        GameHost.Click("PauseCanvas/PauseButton");
        // Without debug mode the debug button stays inactive, so the click reports no active
        // object.
        Assert.StartsWith("no active object", GameHost.Click("PauseCanvas/PauseMenu/DebugButton"));

        GameScene.DebugMode = true;
        try
        {
            TestGame.FreshInstall();
            TestGame.StartRun();
            GameHost.Key("W");
            GameHost.Wait(0.5f);
            // In debug mode W toggles the world between stopped and moving; in the first half of
            // the test the same key left it moving.
            Assert.Contains("world: stopped", GameHost.State());
            GameHost.Key("W");
            GameHost.Wait(0.5f);
            Assert.Contains("world: moving", GameHost.State());
        }
        finally
        {
            GameScene.DebugMode = false;
        }
    }
}
