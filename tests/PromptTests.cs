/*
 * Checks the prompts that follow a death. In the seeded run the rate alert appears after the hero
 * dies, and a yes opens RateBox, while the run's analytics events are logged. A no keeps the rate
 * alert away on the next death. The push prompt comes with the tenth death of the session and not
 * the ninth. RateQuestion reads the localised title, so the assertions match the loaded language.
 */
using System.Collections.Generic;
using PaperPlaneTools;
using SmartLocalization;
using UnityEngine;
using Xunit;

public class PromptTests
{
    static string RateQuestion { get { return LanguageManager.Instance.GetTextValue("RateboxPopupQuestionTitle"); } }

    [Fact]
    public void AfterADeathTheRatePromptAsksAndTheRunIsLogged()
    {
        List<string> log = TestGame.Logged(() =>
        {
            // Alert.Open may still hold an alert an earlier test left unanswered.
            Alert earlier = Alert.Open;
            TestGame.FreshInstall();
            TestGame.StartRun();
            GameHost.Wait(22f);
            // Comparing with the alert open before the run shows this death opened a new one.
            Assert.NotSame(earlier, Alert.Open);
            Assert.Contains("alert: " + RateQuestion + " (answer yes|no)", GameHost.Screen());
            int shown = RateBox.ShownCount;
            Assert.Equal(string.Empty, GameHost.Execute("answer yes"));
            Assert.Equal(shown + 1, RateBox.ShownCount);
        });

        Assert.Contains("GameAnalytics design event: Game:start", log);
        Assert.Contains("GameAnalytics design event: GameOver:DeathType:HitByEnemy", log);
        // The gameOver custom event is matched by its prefix and its 'deaths: 1,' field only.
        Assert.Contains(log, line => line.StartsWith("Analytics custom event: gameOver {") && line.Contains("deaths: 1,"));
    }

    [Fact]
    public void ARejectedRatePromptStaysAwayAndThePushPromptWaitsForTenDeaths()
    {
        Alert earlier = Alert.Open;
        TestGame.FreshInstall();
        // Eight deaths earlier in this session.
        GamePlayVariables.Instance.deathCount = 8;
        int pushPrompts = OneSignal.PromptCount;
        TestGame.StartRun();
        GameHost.Wait(22f);
        Assert.NotSame(earlier, Alert.Open);
        Assert.Equal(RateQuestion, Alert.Open.Title);
        Assert.Equal(string.Empty, GameHost.Execute("answer no"));
        // The ninth death raised no push prompt.
        Assert.Equal(pushPrompts, OneSignal.PromptCount);

        GameHost.Click("EndScreen/RestartButton");
        // 24 s lets the restarted run end in the tenth death and reach its end screen.
        GameHost.Wait(24f);
        Assert.Contains("EndScreen/Score", GameHost.Screen());
        Assert.Null(Alert.Open);
        Assert.Equal(pushPrompts + 1, OneSignal.PromptCount);
    }
}
