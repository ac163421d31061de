/*
 * Checks that the game's texts follow Application.systemLanguage at start, switch with the n and f
 * keys, and stay switched in a menu opened afterwards.
 */
using UnityEngine;
using Xunit;

public class LanguageTests
{
    const string Play = "MenuUI/MainMenu/PlayButton/Label: ";

    [Fact]
    public void TheSystemLanguageIsAppliedAtStartAndTheLanguageKeysSwitchTheTexts()
    {
        SystemLanguage system = Application.systemLanguage;
        // The system language is restored in finally so later tests start from the value they
        // expect.
        try
        {
            Application.systemLanguage = SystemLanguage.French;
            TestGame.FreshInstall();
            Assert.Contains(Play + "Jouer", GameHost.Screen());

            // n switches the texts to English and f back to French, as the labels asserted below
            // show.
            GameHost.Key("n");
            string english = GameHost.Screen();
            Assert.Contains(Play + "Play", english);
            Assert.Contains("MenuUI/MainMenu/Title: Touch to start", english);

            GameHost.Key("f");
            Assert.Contains(Play + "Jouer", GameHost.Screen());
        }
        finally
        {
            Application.systemLanguage = system;
        }
    }

    [Fact]
    public void AMenuOpenedAfterASwitchShowsTheNewLanguage()
    {
        TestGame.FreshInstall();
        GameHost.Key("f");
        GameHost.Click("MenuUI/MainMenu/ShopButton");
        GameHost.Wait(0.5f);
        string shop = GameHost.Screen();
        Assert.Contains("ShopMenu/Title: Boutique", shop);
        // The fifth card, at index 4, is checked in French for both its title and its stock label.
        Assert.Contains("ShopMenu/Cards/ShopCard(Clone)[4]/Title: Grappin", shop);
        Assert.Contains("ShopMenu/Cards/ShopCard(Clone)[4]/Stock: En stock : 0", shop);
    }
}
