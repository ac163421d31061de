using System.Linq;
using UnityEngine;
using Xunit;
using Types = PoolableObject.Types;

/// <summary>
/// The scoring HUD. Score, combo, coins flying to the HUD counter, the shot history, and the
/// group kill bonus of dark zones.
/// </summary>
public class ScoringTests
{
    static string History(int line)
    {
        return "HUD/History/Lines/ShotDetail(Clone)[" + line + "]/Label: ";
    }

    [Fact]
    public void KillsInARowShowTheirPointsTheComboAndTheShotOnTheHudAndTheirCoinsReachTheCounter()
    {
        TestGame.FreshInstall();
        TestGame.StartRun();
        GameHost.Wait(7f);
        GameHost.Drag(-150f, -25f);
        GameHost.Wait(0.5f);
        GameHost.Drag(-150f, -50f);
        GameHost.Wait(0.5f);

        string screen = GameHost.Screen();
        Assert.Contains("HUD/Score: " + TestGame.Scoring.currentScore, screen);
        Assert.Contains("PointsFeedback(Clone)[0]/Scale/Label: +10", screen);
        // 25 head points, quick (x1.5) and long (x2), and 10% for a combo of two.
        Assert.Contains("PointsFeedback(Clone)[1]/Scale/Label: +82", screen);
        Assert.Contains("HUD/Combo/count: x2", screen);
        Assert.Contains(History(1) + "Quick Long Head  Shot", screen);
        Assert.Contains(History(0) + "1 Headshots Done", screen);
        Assert.Contains("coins: 2", screen);
        Assert.Contains("HUD/CoinCounter/CoinText: 1", screen);

        GameHost.Wait(1f);
        Assert.Contains("HUD/CoinCounter/CoinText: 2", GameHost.Screen());
    }

    [Fact]
    public void AMissedArrowBreaksTheCombo()
    {
        TestGame.FreshInstall();
        TestGame.StartRun();
        GameHost.Wait(7f);
        GameHost.Drag(-150f, -25f);
        GameHost.Wait(0.1f);
        // Into the ground at the hero's feet.
        GameHost.Drag(-100f, 100f);
        GameHost.Wait(0.1f);
        Assert.Equal(0, TestGame.Scoring.CurrentConsecutiveShots);
        GameHost.Drag(-150f, -50f);
        GameHost.Wait(0.5f);

        string screen = GameHost.Screen();
        Assert.Contains("MediumGuard dead", screen);
        Assert.Equal(1, TestGame.Scoring.CurrentConsecutiveShots);
        Assert.DoesNotContain("HUD/Combo/count: x2", screen);
        // 25 head points, quick (x1.5), and 5% for a chain of one.
        Assert.Contains("PointsFeedback(Clone)[1]/Scale/Label: +38", screen);
    }

    [Fact]
    public void JumpAndCloseShotsAreNamedInTheShotHistory()
    {
        TestGame.FreshInstall();
        TestGame.StartRun();
        GameHost.Wait(7f);
        GameHost.Tap();
        GameHost.Drag(-150f, 20f);
        GameHost.Wait(0.5f);
        Assert.Contains(History(0) + "Jump  Shot", GameHost.Screen());
        Assert.Equal(15, TestGame.ActionPoints);

        // The second guard, let close (under 4 units).
        GameHost.Wait(2.6f);
        GameHost.Drag(-150f, -20f);
        GameHost.Wait(0.5f);
        Assert.Contains(History(0) + "Close Shot", GameHost.Screen());
        // 10 points, close (x1.5), and 10% for a combo of two.
        Assert.Equal(15 + 16, TestGame.ActionPoints);
        Assert.Equal(1, TestGame.Scoring.jumpRunCounter);
        Assert.Equal(1, TestGame.Scoring.closeRunCounter);
    }

    [Fact]
    public void ClearingADarkZoneOfItsEnemiesWinsTheGroupKillBonus()
    {
        TestGame.FreshInstall();
        TestGame.OnlyBrick(Types.Brick_2_FlyingBird_GroupKill);
        TestGame.StartRun();
        GameHost.Wait(5.55f);
        GameHost.Drag(-150f, -60f);
        GameHost.Wait(0.3f);
        // The first bird has flown over the hero: a shot backwards.
        GameHost.Drag(100f, -100f);
        GameHost.Wait(0.3f);
        Assert.Contains(History(1) + "Quick Reverse CloseHead  Shot", GameHost.Screen());
        int points = TestGame.ActionPoints;
        GameHost.Drag(-150f, -10f);
        GameHost.Wait(0.5f);

        string screen = GameHost.Screen();
        Assert.Contains("HUD/GroupKillFeedback(Clone)/Title: GROUP KILL SUCCESS", screen);
        Assert.Contains("HUD/GroupKillFeedback(Clone)/Score: +50", screen);
        Assert.Equal(1, TestGame.Scoring.groupKillRunCounter);
        // The guard's quick shot (10 x 1.5, 15% combo), then the bonus.
        Assert.Equal(points + 17 + 50, TestGame.ActionPoints);
    }

    [Fact]
    public void LeavingADarkZoneWithEnemiesLeftFailsTheGroupKill()
    {
        TestGame.FreshInstall();
        TestGame.OnlyBrick(Types.Brick_2_FlyingBird_GroupKill);
        TestGame.StartRun();
        GameHost.Wait(5.95f);
        // Only the guard, the birds fly over.
        GameHost.Drag(-150f, -25f);
        GameHost.Wait(2.4f);
        Assert.DoesNotContain("GroupKillFeedback", GameHost.Screen());

        GameHost.Wait(0.6f);
        string screen = GameHost.Screen();
        Assert.Contains("HUD/GroupKillFeedback(Clone)/Title: GROUP KILL FAILED", screen);
        Assert.DoesNotContain("GroupKillFeedback(Clone)/Score", screen);
        Assert.Equal(0, TestGame.Scoring.groupKillRunCounter);
        Assert.Equal(10, TestGame.ActionPoints);
    }

    [Fact]
    public void GameOverEndsEveryCoinStillFlyingOnTheCounter()
    {
        TestGame.FreshInstall();
        // The shop's coin doubler: two coins for a kill.
        GamePlayVariables.Instance.CoinDoublerActive = true;
        TestGame.StartRun();
        ArcherCharacterStateController hero = (ArcherCharacterStateController)Kit.Field(TestGame.Game, "m_viking");
        Transform coinsInFlight = GameObject.Find("CoinContainer").transform;

        // The first guard is on the hero when the second one falls to the arrow.
        GameHost.Wait(9f);
        GameHost.Drag(-150f, -35f);
        for (int frame = 0; frame < 120 && hero.currentState != GenericCharacterStateController.CharacterStates.dying; frame++)
        {
            Host.RunFrame();
        }
        Assert.Equal(GenericCharacterStateController.CharacterStates.dying, hero.currentState);
        Assert.Equal(2, TestGame.Scoring.currentCoin);
        Assert.Equal(0, coinsInFlight.Cast<Transform>().Count(coin => coin.gameObject.activeSelf));
        Assert.Contains("HUD/CoinCounter/CoinText: 2", GameHost.Screen());
    }
}
