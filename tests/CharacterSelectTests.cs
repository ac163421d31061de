/*
 * Checks the hero select on the menu: locked heroes show how many objectives they need, and
 * clicking a stone either plays an animation or selects the hero and its gameplay values. The next
 * run then plays with the selected hero. Scene paths are built from the CharacterSelect root plus
 * the hero's name, and the selection is read back through the CharacterSelect found in the scene.
 */
using UnityEngine;
using Xunit;

public class CharacterSelectTests
{
    const string Heroes = "CharacterSelect/";

    /// <summary>
    /// Found again on every use, so it follows the scene across the reloads these tests do.
    /// </summary>
    static CharacterSelect Select { get { return Object.FindObjectOfType<CharacterSelect>(); } }

    static string Stone(string hero)
    {
        return Heroes + hero + "/Canvas/Stone";
    }

    [Fact]
    public void ALockedHeroShowsWhatItNeedsAndThePlayButtonStartsWithTheSelectedHero()
    {
        TestGame.FreshInstall();
        string menu = GameHost.Screen();
        // Nott shows no count, while Crossbow, Berserk and OldMan need 3, 6 and 10 objectives.
        Assert.Contains(Heroes + "Crossbow/Canvas/ObjectivesNeeded: 3", menu);
        Assert.Contains(Heroes + "Berserk/Canvas/ObjectivesNeeded: 6", menu);
        Assert.Contains(Heroes + "OldMan/Canvas/ObjectivesNeeded: 10", menu);
        Assert.DoesNotContain(Heroes + "Nott/Canvas/ObjectivesNeeded", menu);

        GameHost.Click(Stone("Crossbow"));
        // Clicking a locked stone plays its Objective animation and leaves the selection at index
        // 0.
        Assert.Equal("Objective", GameHost.FindByPath(Heroes + "Crossbow/Canvas").GetComponent<Animator>().currentStateName);
        Assert.Equal(0, Select.GetCharacterSelectedIndex());

        TestGame.StartRun();
        Assert.Contains("hero: Nott walking", GameHost.State());
        GameHost.Drag(-200f, -100f);
        // A drag during the run shoots exactly one arrow.
        Assert.Single(Object.FindObjectsOfType<ArcherArrowCustomPhysic>());
    }

    [Fact]
    public void AHeroUnlockedByObjectivesPlaysWithItsOwnBowAndJump()
    {
        TestGame.FreshInstall();
        // Two objectives done (the count starts at 1), saved for the next launch.
        PlayerPrefs.SetInt(ObjectivesManager.PLAYER_PREF_OBJ_PREFIX + 0, 1);
        PlayerPrefs.SetInt(ObjectivesManager.PLAYER_PREF_OBJ_PREFIX + 1, 1);
        // The reload reads the two saved objectives, so the menu shows Lvl 3 and Crossbow's need
        // of 3 is met.
        Host.Reset();
        GameScene.Load();
        GameHost.Wait(3f);
        string menu = GameHost.Screen();
        Assert.Contains("MenuUI/MainMenu/Level: Lvl 3", menu);
        Assert.DoesNotContain(Heroes + "Crossbow/Canvas/ObjectivesNeeded", menu);
        Assert.Contains(Heroes + "Berserk/Canvas/ObjectivesNeeded: 6", menu);

        GameHost.Click(Stone("Crossbow"));
        Assert.Equal(1, Select.GetCharacterSelectedIndex());
        GamePlayVariables values = GamePlayVariables.Instance;
        // Selecting Crossbow copies its crossbow values into the shot and jump settings in use;
        // the jump curve is the same object, not an equal one.
        Assert.Equal(values.crossbowMinDelayBetweenShots, values.minDelayBetweenShots);
        Assert.Equal(values.crossbowMaxBowForce, values.maxBowForce);
        Assert.Same(values.crossbowJumpVerticalForceOverTimeCurve, values.JumpVerticalForceOverTimeCurve);

        TestGame.StartRun();
        Assert.Contains("hero: Crossbow walking", GameHost.State());
        GameHost.Tap();
        GameHost.Wait(0.2f);
        Assert.Contains("hero: Crossbow jumping", GameHost.State());
        GameHost.Wait(2f);
        GameHost.Drag(-200f, -100f);
        ArcherArrowCustomPhysic arrow = Assert.Single(Object.FindObjectsOfType<ArcherArrowCustomPhysic>());
        // The single arrow comes from the crossbow's own arrow prefab.
        Assert.Equal("Crossbow_arrow(Clone)", arrow.name);
    }
}
