/*
 * Drives the shop menu on a fresh install through UI clicks, then checks the result in three
 * places: coins saved in PlayerPrefs, upgrade levels and stock on the GamePlayVariables instance,
 * and the text of the screen dump. Each test starts with OpenShopWith, which resets everything,
 * seeds the coins and TNT level, and opens the shop. A purchase opens a confirm popup and happens
 * only after Yes is clicked. The waits give the UI time to settle before the screen is read.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests
{
    const string Cards = "ShopMenu/Cards/ShopCard(Clone)";
    /// <summary>
    /// Cards are addressed by their position among the ShopCard clones: 0 is the video, 1 TNT, 4
    /// the hook and 8 the bronze pack, so reordering the shop's cards breaks these paths.
    /// </summary>
    const string Video = Cards + "[0]";
    const string Tnt = Cards + "[1]";
    const string Hook = Cards + "[4]";
    const string BronzePack = Cards + "[8]";
    const string Yes = "ShopMenu/ConfirmPopup/YesButton";

    /// <summary>A fresh install with that many coins and that TNT level saved, the shop open.</summary>
    static void OpenShopWith(int coins, int tntLevel = 0)
    {
        TestGame.FreshInstall();
        // Coins are written after FreshInstall, since it deletes every PlayerPref, and before the
        // shop opens so the shop reads them.
        PlayerPrefs.SetInt(ScoringModel.PLAYER_PREF_TOT_COINS, coins);
        // The level is set before the shop opens, so the TNT card is built for that level.
        GamePlayVariables.Instance.TntLvl = tntLevel;
        GameHost.Click("MenuUI/MainMenu/ShopButton");
        GameHost.Wait(0.5f);
    }

    [Fact]
    public void BuyingAnUpgradeAndAHookSpendsCoinsAndTheMenuShowsTheNewTotal()
    {
        OpenShopWith(1000);
        GameHost.Click(Tnt);
        Assert.Contains("ShopMenu/ConfirmPopup/Text: Buy this item?", GameHost.Screen());
        GameHost.Click(Yes);
        GameHost.Wait(0.5f);
        GameHost.Click(Hook);
        GameHost.Click(Yes);
        // The longer wait gives the HUD coin counter time to reach its final value before it is
        // read.
        GameHost.Wait(2.5f);

        Assert.Equal(1, GamePlayVariables.Instance.TntLvl);
        Assert.Equal(1, GamePlayVariables.Instance.HookCount);
        // Starting from 1000 and ending at 500 means the first TNT level and one hook cost 500
        // together.
        Assert.Equal(500, PlayerPrefs.GetInt(ScoringModel.PLAYER_PREF_TOT_COINS));
        string shop = GameHost.Screen();
        // After the purchase, the TNT card shows the price of the next level, 400.
        Assert.Contains(Tnt + "/Buy/Price: 400", shop);
        Assert.Contains(Hook + "/Stock: In stock : 1", shop);
        Assert.Contains("HUD/CoinCounter/CoinText: 500", shop);
        Assert.DoesNotContain("ShopMenu/ConfirmPopup", shop);

        GameHost.Click("ShopMenu/BackButton");
        GameHost.Wait(0.5f);
        // The main menu shows the same saved total as the shop's HUD.
        Assert.Contains("MenuUI/MainMenu/Coins: 500", GameHost.Screen());
    }

    [Fact]
    public void NotEnoughCoinsIsRefusedAndAFullUpgradeCannotBeBought()
    {
        OpenShopWith(100);
        GameHost.Click(Tnt);
        // With 100 coins TNT is unaffordable, so no confirm popup opens and the counter's Animator
        // plays NotEnough instead.
        Assert.DoesNotContain("ShopMenu/ConfirmPopup", GameHost.Screen());
        Assert.Equal("NotEnough", GameObject.Find("HUD").transform.Find("CoinCounter").GetComponent<Animator>().currentStateName);
        Assert.Equal(0, GamePlayVariables.Instance.TntLvl);

        // At the last level the card shows it is complete, and a click buys nothing.
        OpenShopWith(5000, 4);
        Assert.Contains(Tnt + "/Complete/Text: Complete", GameHost.Screen());
        GameHost.Click(Tnt);
        Assert.DoesNotContain("ShopMenu/ConfirmPopup", GameHost.Screen());
        Assert.Equal(4, GamePlayVariables.Instance.TntLvl);
        // Neither the level nor the 5000 saved coins change.
        Assert.Equal(5000, PlayerPrefs.GetInt(ScoringModel.PLAYER_PREF_TOT_COINS));
    }

    [Fact]
    public void TheRewardedVideoAddsCoins()
    {
        OpenShopWith(0);
        GameHost.Click(Video);
        GameHost.Wait(0.2f);
        Assert.Equal(1, Advertisement.ShownCount("rewardedVideo"));
        // Time scale is back to 1 after the ad, so the game is not left paused.
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains("ShopMenu/InfoPopup/Text: Thanks for watching! Here are your coins.", GameHost.Screen());
        // The 300-coin reward is saved at once, before the info popup is dismissed; the HUD shows
        // it only after OK and a wait.
        Assert.Equal(300, PlayerPrefs.GetInt(ScoringModel.PLAYER_PREF_TOT_COINS));

        GameHost.Click("ShopMenu/InfoPopup/OkButton");
        GameHost.Wait(2.5f);
        Assert.Contains("HUD/CoinCounter/CoinText: 300", GameHost.Screen());
    }

    [Fact]
    public void AStoreItemGoesToTheBillingStandInAndIsRefused()
    {
        OpenShopWith(0);
        // Logged captures every log line written while the click and wait run.
        List<string> log = TestGame.Logged(() => { GameHost.Click(BronzePack); GameHost.Wait(0.2f); });
        Assert.Contains("UnityPurchasing: purchase of " + PurchaseManager.BronzePack + " started", log);
        Assert.Contains("GameAnalytics design event: Shop:PurchaseFailed:" + PurchaseManager.BronzePack, log);
        Assert.DoesNotContain("ShopMenu/InfoPopup", GameHost.Screen());
        // The refused purchase leaves the saved coins at zero.
        Assert.Equal(0, PlayerPrefs.GetInt(ScoringModel.PLAYER_PREF_TOT_COINS));

        // A purchase handed back with a receipt no validator can verify unlocks nothing.
        Assert.Equal(PurchaseProcessingResult.Complete, StandInStore.CompletePurchaseForTest(PurchaseManager.CoinMultiplier));
        Assert.False(GamePlayVariables.Instance.CoinDoublerActive);
    }
}
