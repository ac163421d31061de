/*
 * Plays seeded runs to the end screen and checks what it shows and saves: score, best score,
 * coins, kill and distance stats, level, and the hero the run unlocked. It also checks the Restart
 * and Quit buttons, the new-best event, the cloud copy of a new best, and the interstitial ad
 * counted on PARTY_PLAYED_COUNT. Most tests start from FreshInstall, seed saved values through
 * PlayerPrefs, and reach the end screen by dying at the first guard and declining the revive.
 * Relaunch is used where a seeded value is to be read by a freshly loaded scene.
 */
using Prime31;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class EndScreenTests
{
    const string NoThanksButton = "ReviveCanvas/NoThanksButton";

    // In the seeded run the hero walks into the first guard about 10 s after the start (score 22,
    // no coin); declining the revive, the end screen shows a second later.
    static void DieAtTheFirstGuardAndDeclineTheRevive()
    {
        TestGame.StartRun();
        // The wait covers the death and brings up the revive canvas; an empty reply from Click
        // means the button was found and pressed.
        GameHost.Wait(11.5f);
        Assert.Equal(string.Empty, GameHost.Click(NoThanksButton));
        GameHost.Wait(1.5f);
    }

    // Loads the scene again over saved values, as the next launch of the game does.
    static void Relaunch()
    {
        Host.Reset();
        GameScene.Load();
        GameHost.Wait(3f);
    }

    [Fact]
    public void TheEndScreenShowsTheRunAndTheUnlockedHeroSavesTheBestAndRestartStartsARunAtOnce()
    {
        TestGame.FreshInstall();
        PlayerPrefs.SetInt("TOTAL_COINS", 100);
        TestGame.StartRun();
        // Two guards first, the second by the head, so the run does all three objectives and the
        // count goes from Lvl 1 past the Crossbow's 3.
        GameHost.Wait(7f);
        GameHost.Drag(-150f, -25f);
        GameHost.Wait(0.5f);
        GameHost.Drag(-150f, -50f);
        GameHost.Wait(0.1f);
        TestGame.ShootTheFirstGuards();
        GameHost.Wait(11f);
        Assert.Equal(string.Empty, GameHost.Click(NoThanksButton));
        GameHost.Wait(3.9f);
        string counting = GameHost.Screen();
        // Nearly 4 s after declining, the level is still counting up and the unlock is not shown
        // yet; a second later it has reached Lvl 4.
        Assert.Contains("EndScreen/Level: Lvl 2", counting);
        Assert.DoesNotContain("EndScreen/UnlockedHero", counting);
        GameHost.Wait(1.1f);

        ScoringModel scoring = TestGame.Scoring;
        int score = scoring.currentScore;
        // The score is above the 22 of a run with no shot because the kills add their points.
        Assert.True(score > 22);
        Assert.Equal(3, scoring.currentCoin);
        string end = GameHost.Screen();
        Assert.Contains("EndScreen/Score: " + score, end);
        Assert.Contains("EndScreen/BestScore: " + score, end);
        Assert.Contains("EndScreen/NewBestScore/Text: New best score!", end);
        Assert.Contains("EndScreen/Coins: +3", end);
        // The 100 saved coins plus the run's 3 give the 103 that is both shown and saved.
        Assert.Contains("EndScreen/TotalCoins: 103", end);
        Assert.Contains("EndScreen/Stats/Kill: " + scoring.killRunCounter, end);
        Assert.Contains("EndScreen/Stats/KillBest: " + scoring.killRunCounter, end);
        Assert.Contains("EndScreen/Stats/Distance: " + scoring.distanceRunCounter + "m", end);
        Assert.True(scoring.killRunCounter >= 3 && scoring.distanceRunCounter > 30);
        Assert.Contains("EndScreen/Level: Lvl 4", end);
        // The level has passed Crossbow's need of 3, so the count reads 3/3 and Crossbow appears
        // under UnlockedHero.
        Assert.Contains("EndScreen/NextHero: 3/3", end);
        Assert.Contains("EndScreen/UnlockedHero/Heroes/Crossbow: Crossbow", end);
        Assert.Equal(score, PlayerPrefs.GetInt("BEST_SCORE"));
        Assert.Equal(103, PlayerPrefs.GetInt("TOTAL_COINS"));

        GameManager before = TestGame.Game;
        Assert.Equal(string.Empty, GameHost.Click("EndScreen/RestartButton"));
        GameHost.Wait(1f);
        // Restart builds a new GameManager and starts a run at once, skipping the main menu, with
        // run coins back at zero and the total kept.
        Assert.NotSame(before, TestGame.Game);
        Assert.Contains("| run", GameHost.State());
        Assert.True(GamePlayVariables.Instance.WorldIsMoving);
        string next = GameHost.Screen();
        Assert.DoesNotContain("MenuUI/MainMenu", next);
        Assert.DoesNotContain("EndScreen/", next);
        Assert.Contains("coins: 0 (total 103)", next);
    }

    [Fact]
    public void OnlyARunAboveTheSavedBestIsANewBestScore()
    {
        TestGame.FreshInstall();
        PlayerPrefs.SetInt("BEST_SCORE", 10);
        Relaunch();
        int raised = -1;
        // Added after Relaunch so the listener is on the EndScreen of the reloaded scene.
        EndScreen.Instance.OnNewBestScore.AddListener(s => raised = s);
        DieAtTheFirstGuardAndDeclineTheRevive();
        Assert.Equal(22, TestGame.Scoring.currentScore);
        // 22 beats the saved 10, so the event carries 22 and BEST_SCORE is overwritten.
        Assert.Equal(22, raised);
        Assert.Contains("EndScreen/BestScore: 22", GameHost.Screen());
        Assert.Contains("EndScreen/NewBestScore", GameHost.Screen());
        Assert.Equal(22, PlayerPrefs.GetInt("BEST_SCORE"));

        TestGame.FreshInstall();
        PlayerPrefs.SetInt("BEST_SCORE", 500);
        Relaunch();
        raised = -1;
        EndScreen.Instance.OnNewBestScore.AddListener(s => raised = s);
        DieAtTheFirstGuardAndDeclineTheRevive();
        // 22 does not beat 500, so the event does not fire, raised stays at -1, and the saved best
        // is left as it was.
        Assert.Equal(-1, raised);
        Assert.Contains("EndScreen/Score: 22", GameHost.Screen());
        Assert.Contains("EndScreen/BestScore: 500", GameHost.Screen());
        Assert.DoesNotContain("EndScreen/NewBestScore", GameHost.Screen());
        Assert.Equal(500, PlayerPrefs.GetInt("BEST_SCORE"));
    }

    [Fact]
    public void WithICloudSyncOnANewBestScoreIsSavedToTheCloud()
    {
        TestGame.FreshInstall();
        GamePlayVariables.Instance.ICloudSyncEnable = true;
        DieAtTheFirstGuardAndDeclineTheRevive();
        // With ICloudSyncEnable set, the new best also lands in P31Prefs under the same key.
        Assert.Equal(22, P31Prefs.getInt("BEST_SCORE"));
    }

    [Fact]
    public void EveryThirdRunShowsAnInterstitialUnlessAdsWereRemoved()
    {
        TestGame.FreshInstall();
        // Starting from a count of 1, the run raises it to 2 and shows no ad.
        PlayerPrefs.SetInt("PARTY_PLAYED_COUNT", 1);
        DieAtTheFirstGuardAndDeclineTheRevive();
        GameHost.Wait(2f);
        Assert.Equal(0, Advertisement.ShownCount("video"));
        Assert.Equal(2, EndScreen.Instance.PartyPlayedCount);

        TestGame.FreshInstall();
        PlayerPrefs.SetInt("PARTY_PLAYED_COUNT", 2);
        DieAtTheFirstGuardAndDeclineTheRevive();
        GameHost.Wait(2f);
        // From 2, the run shows one video ad and resets the count to 0, and the time scale is back
        // at 1 afterwards.
        Assert.Equal(1, Advertisement.ShownCount("video"));
        Assert.Equal(0, EndScreen.Instance.PartyPlayedCount);
        Assert.Equal(1f, Time.timeScale);

        TestGame.FreshInstall();
        GamePlayVariables.Instance.NoAdsActive = true;
        PlayerPrefs.SetInt("PARTY_PLAYED_COUNT", 2);
        DieAtTheFirstGuardAndDeclineTheRevive();
        GameHost.Wait(2f);
        // NoAdsActive skips the ad, and the count keeps climbing, to 3.
        Assert.Equal(0, Advertisement.ShownCount("video"));
        Assert.Equal(3, EndScreen.Instance.PartyPlayedCount);
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        TestGame.FreshInstall();
        DieAtTheFirstGuardAndDeclineTheRevive();
        Assert.False(Application.HasQuit);
        Assert.Equal(string.Empty, GameHost.Click("EndScreen/QuitButton"));
        Assert.True(Application.HasQuit);
    }
}
