/*
 * Drives a seeded run to its end and calls AchievementManager directly, then reads what reached
 * StandInGameService: leaderboard scores, and achievement steps or percent progress, each keyed by
 * its ID string.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

public class AchievementTests
{
    [Fact]
    public void ARunsScoresAndDeathReachTheGameService()
    {
        TestGame.FreshInstall();
        TestGame.StartRun();
        // With no input the hero dies within this wait, so by the end of it the score is final and
        // has been reported.
        GameHost.Wait(19f);

        string screen = GameHost.Screen();
        // The score is read from the ScoringModel, so the end-screen text and every leaderboard
        // value are checked against the same number.
        int score = TestGame.Game.GetComponent<ScoringModel>().currentScore;
        Assert.Contains("EndScreen/Score: " + score, screen);
        // The score board and the distance board each get the final score once; the combo board
        // gets zero.
        Assert.Equal(new List<long> { score }, StandInGameService.Scores["LEADERBOARD_SCORE_ID"]);
        Assert.Equal(new List<long> { score }, StandInGameService.Scores["LEADERBOARD_DISTANCE_ID"]);
        Assert.Equal(new List<long> { 0 }, StandInGameService.Scores["LEADERBOARD_COMBO_ID"]);
        Assert.Equal(1, StandInGameService.AchievementSteps["YOUR_ACHIEVEMENT_ID_DIE_TIME_LVL1"]);
    }

    [Fact]
    public void ProgressIsSentAsStepsOrAsAnUnlockOnceTheTargetIsReached()
    {
        TestGame.FreshInstall();
        AchievementManager achievements = AchievementManager.Instance;

        // One-shot achievements unlock only when the progress reaches the target.
        achievements.ReportAchievementProgress(AchievementManager.achievementID.reach_combo_lvl1, 9, 10, true);
        // Nine of ten sends nothing to the service yet.
        Assert.False(StandInGameService.AchievementProgress.ContainsKey("YOUR_ACHIEVEMENT_ID_REACH_COMBO_LVL1"));
        achievements.ReportAchievementProgress(AchievementManager.achievementID.reach_combo_lvl1, 10, 10, true);
        Assert.Equal(100.0, StandInGameService.AchievementProgress["YOUR_ACHIEVEMENT_ID_REACH_COMBO_LVL1"]);

        // Progressive ones add steps; values above 10000 are scaled to the target.
        achievements.ReportAchievementProgress(AchievementManager.achievementID.score_reach_lvl3, 50, 20000);
        achievements.ReportAchievementProgress(AchievementManager.achievementID.score_reach_lvl3, 20000, 100);
        Assert.Equal(250, StandInGameService.AchievementSteps["YOUR_ACHIEVEMENT_ID_SCORE_REACH_LVL3"]);
    }
}
