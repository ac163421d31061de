/*
 * Checks pausing during a run. The pause button and Escape set Time.timeScale to 0 and freeze the
 * score. The pause menu lists three objectives and strikes those already met, and sending the app
 * to the background pauses it. Back returns to the main menu with the world stopped. Escape must
 * pause nothing on the main menu or on the end screen after a death. Score is read live from the
 * ScoringModel on TestGame.Game, so a score unchanged across a wait shows time is stopped.
 */
using UnityEngine;
using Xunit;

public class PauseTests
{
    const string PauseButton = "PauseCanvas/PauseButton";
    const string ResumeButton = "PauseCanvas/PauseMenu/ResumeButton";
    const string BackButton = "PauseCanvas/PauseMenu/BackButton";

    static int Score { get { return TestGame.Game.GetComponent<ScoringModel>().currentScore; } }

    [Fact]
    public void PauseStopsTimeAndShowsTheObjectivesResumeGoesOnAndBackReturnsToTheMenu()
    {
        TestGame.FreshInstall();
        TestGame.StartRun();
        GameHost.Wait(3f);

        // The test requires Click to return an empty string, as it does for every button press
        // checked this way here.
        Assert.Equal(string.Empty, GameHost.Click(PauseButton));
        int pausedScore = Score;
        // Two seconds with time stopped must leave the score where it was when the pause began.
        GameHost.Wait(2f);
        string paused = GameHost.Screen();
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(pausedScore, Score);
        Assert.Contains("PauseCanvas/PauseMenu/Title: Pause", paused);
        Assert.Contains("PauseCanvas/PauseMenu/Objective0/Text: 3 Kills", paused);
        Assert.Contains("PauseCanvas/PauseMenu/Objective1/Text: 30 Meters", paused);
        Assert.Contains("PauseCanvas/PauseMenu/Objective2/Text: 1 Headshots", paused);

        Assert.Equal(string.Empty, GameHost.Click(ResumeButton));
        GameHost.Wait(2f);
        Assert.Equal(1f, Time.timeScale);
        // After resuming, the same two-second wait must raise the score, showing the run goes on.
        Assert.True(Score > pausedScore);
        Assert.DoesNotContain("PauseCanvas/PauseMenu", GameHost.Screen());

        // Escape pauses and resumes as the button does.
        GameHost.Key("Escape");
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("PauseCanvas/PauseMenu/Title", GameHost.Screen());
        GameHost.Key("Escape");
        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain("PauseCanvas/PauseMenu", GameHost.Screen());

        // Back leaves the run for the main menu, whose play button starts a new run.
        GameHost.Click(PauseButton);
        Assert.Equal(string.Empty, GameHost.Click(BackButton));
        GameHost.Wait(3f);
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains("MenuUI/MainMenu/PlayButton/Label: Play", GameHost.Screen());
        // The state dump loses '| run' and the world stops moving, so Back ended the run rather
        // than only hiding the pause menu; StartRun then brings '| run' back.
        Assert.DoesNotContain("| run", GameHost.State());
        Assert.False(GamePlayVariables.Instance.WorldIsMoving);
        TestGame.StartRun();
        Assert.Contains("| run", GameHost.State());
    }

    [Fact]
    public void TheAppSentToTheBackgroundPausesTheRunWhoseMenuStrikesTheObjectivesDone()
    {
        TestGame.FreshInstall();
        TestGame.StartRun();
        GameHost.Wait(7.6f);
        TestGame.ShootTheFirstGuards();

        // Background then foreground, with no pause click, must leave the game paused on return.
        GameHost.Execute("background");
        GameHost.Execute("foreground");
        GameHost.Wait(1f);
        string paused = GameHost.Screen();
        Assert.Equal(0f, Time.timeScale);
        // The kills and distance objectives are struck, and the headshot one is not.
        Assert.Contains("PauseCanvas/PauseMenu/Objective0/Strike", paused);
        Assert.Contains("PauseCanvas/PauseMenu/Objective1/Strike", paused);
        Assert.DoesNotContain("PauseCanvas/PauseMenu/Objective2/Strike", paused);
    }

    [Fact]
    public void EscapePausesOnlyDuringARun()
    {
        TestGame.FreshInstall();
        // On the main menu Escape must keep timeScale at 1 and open no pause menu.
        GameHost.Key("Escape");
        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain("PauseCanvas/PauseMenu", GameHost.Screen());
        Assert.Contains("MenuUI/MainMenu/PlayButton", GameHost.Screen());

        // Dead, on the end screen: the run is over and Escape pauses nothing.
        TestGame.StartRun();
        // 11.5 s brings the hero into the first guard, plus the half second the revive menu needs
        // before it takes input, so No thanks can then lead to the end screen.
        GameHost.Wait(11.5f);
        GameHost.Click("ReviveCanvas/NoThanksButton");
        GameHost.Wait(2f);
        GameHost.Key("Escape");
        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain("PauseCanvas/PauseMenu", GameHost.Screen());
    }
}
