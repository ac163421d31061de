/*
 * Checks the revive menu shown when the hero dies. A rewarded video revives the hero once per run.
 * A fall or spike death offers a hook or boots when the player owns one, and otherwise a video. No
 * thanks, the countdown or Escape lead to the end screen. One test calls
 * ReviveMenu.StartReviveMenu directly on the activated menu to check the text for each death type
 * without playing up to it.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class ReviveTests
{
    const string ReviveButton = "ReviveCanvas/ReviveButton";
    const string NoThanksButton = "ReviveCanvas/NoThanksButton";

    // In the seeded run the hero walks into the first guard about 10 s after the start; the revive
    // menu takes input half a second after it shows.
    static void RunIntoTheFirstGuard()
    {
        TestGame.StartRun();
        // 11.5 s covers the collision at about 10 s plus the half second before the menu takes
        // input, with a second to spare.
        GameHost.Wait(11.5f);
    }

    static bool EndScreenShown { get { return GameHost.Screen().Contains("EndScreen/Score:"); } }

    [Fact]
    public void AfterADeathAVideoPutsTheHeroBackInTheRunOnce()
    {
        TestGame.FreshInstall();
        RunIntoTheFirstGuard();
        string menu = GameHost.Screen();
        Assert.Contains("ReviveCanvas/Description: Watch a video to revive", menu);
        Assert.Contains("dying", GameHost.State());

        Assert.Equal(string.Empty, GameHost.Click(ReviveButton));
        GameHost.Wait(1f);
        // The rewardedVideo count is 1 after a fresh install and one revive.
        Assert.Equal(1, Advertisement.ShownCount("rewardedVideo"));
        Assert.DoesNotContain("ReviveCanvas", GameHost.Screen());
        Assert.Contains("| run", GameHost.State());
        Assert.True(GamePlayVariables.Instance.WorldIsMoving);

        // The next death of the run offers no second revive: the end screen follows.
        GameHost.Wait(8f);
        Assert.Contains("dying", GameHost.State());
        Assert.DoesNotContain("ReviveCanvas", GameHost.Screen());
        Assert.True(EndScreenShown);
        Assert.Equal(1, Advertisement.ShownCount("rewardedVideo"));
    }

    [Fact]
    public void AFallIsRevivedWithAHookWhenTheHeroHasOne()
    {
        TestGame.FreshInstall();
        // HOOK_COUNT in PlayerPrefs is read as the owned hooks, and GamePlayVariables.HookCount
        // drops to 0 once the revive uses the hook.
        PlayerPrefs.SetInt("HOOK_COUNT", 1);
        TestGame.StartRun();
        TestGame.ShootTheGuardsUntilTheFall();
        string menu = GameHost.Screen();
        Assert.Contains("ReviveCanvas/Description: Use a hook to climb back up", menu);
        Assert.Contains("ReviveCanvas/Count: x1", menu);

        Assert.Equal(string.Empty, GameHost.Click(ReviveButton));
        GameHost.Wait(1f);
        Assert.Equal(0, GamePlayVariables.Instance.HookCount);
        Assert.Equal(0, Advertisement.ShownCount("rewardedVideo"));
        Assert.Contains("| run", GameHost.State());
    }

    [Fact]
    public void EachDeathOffersItsOwnItemWhenOwnedAndAVideoOtherwise()
    {
        TestGame.FreshInstall();
        ReviveMenu revive = (ReviveMenu)Kit.Field(TestGame.Game, "_reviveMenu");
        // The menu is activated by hand since no death has happened, then StartReviveMenu is
        // called on it once per death type.
        revive.gameObject.SetActive(true);
        PlayerPrefs.SetInt("HOOK_COUNT", 1);
        PlayerPrefs.SetInt("BOOTS_COUNT", 2);

        revive.StartReviveMenu(ReviveMenu.DeathType.HitBySpike);
        Assert.Contains("ReviveCanvas/Description: Use boots to walk over the spikes", GameHost.Screen());
        Assert.Contains("ReviveCanvas/Count: x2", GameHost.Screen());
        revive.StartReviveMenu(ReviveMenu.DeathType.FallToDeath);
        Assert.Contains("ReviveCanvas/Description: Use a hook to climb back up", GameHost.Screen());
        Assert.Contains("ReviveCanvas/Count: x1", GameHost.Screen());
        revive.StartReviveMenu(ReviveMenu.DeathType.HitByEnemy);
        Assert.Contains("ReviveCanvas/Description: Watch a video to revive", GameHost.Screen());
        Assert.DoesNotContain("ReviveCanvas/Count", GameHost.Screen());

        // With no hooks left, a fall gets the video offer.
        PlayerPrefs.SetInt("HOOK_COUNT", 0);
        revive.StartReviveMenu(ReviveMenu.DeathType.FallToDeath);
        Assert.Contains("ReviveCanvas/Description: Watch a video to revive", GameHost.Screen());
    }

    [Fact]
    public void NoThanksTheCountdownAndEscapeLeadToTheEndScreen()
    {
        TestGame.FreshInstall();
        RunIntoTheFirstGuard();
        Assert.Equal(string.Empty, GameHost.Click(NoThanksButton));
        GameHost.Wait(1.5f);
        Assert.DoesNotContain("ReviveCanvas", GameHost.Screen());
        Assert.True(EndScreenShown);

        TestGame.FreshInstall();
        RunIntoTheFirstGuard();
        // The end screen is absent 3 s after the menu takes input and present 6.5 s after, so the
        // countdown runs out in between.
        GameHost.Wait(3f);
        Assert.False(EndScreenShown);
        GameHost.Wait(3.5f);
        Assert.DoesNotContain("ReviveCanvas", GameHost.Screen());
        Assert.True(EndScreenShown);

        TestGame.FreshInstall();
        RunIntoTheFirstGuard();
        // Escape skips the revive, leaves time at normal speed and shows no video.
        GameHost.Key("Escape");
        GameHost.Wait(1.5f);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(EndScreenShown);
        Assert.Equal(0, Advertisement.ShownCount("rewardedVideo"));
    }

    [Fact]
    public void ADeathBeforeTheMinimumRunTimeOffersNoRevive()
    {
        TestGame.FreshInstall();
        // 20 s is above the roughly 10 s at which the hero meets the first guard, so this death
        // comes too early for a video and goes straight to the end screen.
        GamePlayVariables.Instance.runTimeMinimumToVideo = 20f;
        RunIntoTheFirstGuard();
        Assert.Contains("dying", GameHost.State());
        Assert.DoesNotContain("ReviveCanvas", GameHost.Screen());
        Assert.True(EndScreenShown);
    }
}
