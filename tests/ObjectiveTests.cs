/*
 * Follows objectives through runs. The HUD and the objectives canvas show three at a time, and
 * each one done is announced and saved as 1 under "Objective" plus its index. The end screen then
 * adds the done ones into the level and hides them, and the next run shows the next three.
 * PlayerPrefs set before a reload make objectives count as already done.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ObjectiveTests
{
    [Fact]
    public void ObjectivesDoneInARunAreAnnouncedSavedAndRaiseTheLevel()
    {
        TestGame.FreshInstall();
        TestGame.StartRun();
        GameHost.Wait(2.5f);
        string run = GameHost.Screen();
        Assert.Contains("HUD/Level: Lvl 1", run);
        Assert.Contains("ObjectivesCanvas/Objective0/Text: 3 Kills", run);
        Assert.Contains("ObjectivesCanvas/Objective1/Text: 30 Meters", run);
        Assert.Contains("ObjectivesCanvas/Objective2/Text: 1 Headshots", run);

        // At 7.6 s the first guards come up; shooting them completes the kills and distance
        // objectives but not the headshot.
        GameHost.Wait(5.1f);
        TestGame.ShootTheFirstGuards();
        string done = GameHost.Screen();
        Assert.Contains(": 3 Kills Done", done);
        Assert.Contains(": 30 Meters Done", done);
        Assert.DoesNotContain("Headshots Done", done);
        Assert.Equal(1, PlayerPrefs.GetInt("Objective0"));
        Assert.Equal(1, PlayerPrefs.GetInt("Objective1"));
        Assert.Equal(0, PlayerPrefs.GetInt("Objective2"));

        // After the fall, the end screen counts the two into the level and hides them.
        GameHost.Wait(16f);
        Assert.Equal(string.Empty, GameHost.Click("ReviveCanvas/NoThanksButton"));
        GameHost.Wait(6f);
        string end = GameHost.Screen();
        Assert.Contains("EndScreen/Level: Lvl 3", end);
        // Starting at Lvl 1, the two done objectives give Lvl 3, and Crossbow's need of 3 is
        // reached.
        Assert.Contains("EndScreen/NextHero: 3/3", end);
        Assert.Contains("EndScreen/Objectives/Objective2/Text: 1 Headshots", end);
        Assert.DoesNotContain("EndScreen/Objectives/Objective0/Text", end);
        Assert.DoesNotContain("EndScreen/Objectives/Objective1/Text", end);

        // The next run shows the new level and the next three objectives.
        GameHost.Click("EndScreen/RestartButton");
        GameHost.Wait(3.5f);
        string next = GameHost.Screen();
        Assert.Contains("HUD/Level: Lvl 3", next);
        // The headshot objective not yet done moves to the first slot, followed by two new ones.
        Assert.Contains("ObjectivesCanvas/Objective0/Text: 1 Headshots", next);
        Assert.Contains("ObjectivesCanvas/Objective1/Text: 1 JumpShots", next);
        Assert.Contains("ObjectivesCanvas/Objective2/Text: 3 Combos", next);
    }

    [Fact]
    public void WithTwoObjectivesLeftTheRunAndThePauseShowTheTwoAndLeaveTheThirdSlotEmpty()
    {
        TestGame.FreshInstall();
        // Objectives 0 to 13 are marked done, which the test expects to leave two for this level.
        for (int i = 0; i < 14; i++)
        {
            PlayerPrefs.SetInt("Objective" + i, 1);
        }
        Host.Reset();
        GameScene.Load();
        GameHost.Wait(3f);
        List<string> log = TestGame.Logged(() =>
        {
            TestGame.StartRun();
            GameHost.Wait(3f);
            // The pause menu shows the same two.
            GameHost.Click("PauseCanvas/PauseButton");
            GameHost.Wait(1f);
        });
        string run = GameHost.Screen();
        Assert.Contains("PauseCanvas/PauseMenu/Objective0/Text: 8 Combos", run);
        Assert.DoesNotContain("Objective2", run);
        // Any logged line mentioning an exception fails the test, so filling in the empty third
        // slot during the run or the pause must not throw.
        Assert.DoesNotContain(log, line => line.Contains("Exception"));
    }
}
