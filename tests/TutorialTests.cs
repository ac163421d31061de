using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TutorialTests
{
    const string JumpHint = "TutorialCanvas/JumpHighlight/Text: Tap to jump";
    const string ShootHint = "TutorialCanvas/ShootHighlight/Text: Drag and release to shoot";

    static ArcherCharacterStateController Hero { get { return (ArcherCharacterStateController)Kit.Field(TestGame.Game, "m_viking"); } }

    static int Score { get { return TestGame.Game.GetComponent<ScoringModel>().currentScore; } }

    static TutorialManager Tutorial { get { return TestGame.Game.GetComponent<TutorialManager>(); } }

    [Fact]
    public void TheFirstRunPlaysTheTutorialPhasesSavesItAndTheNextRunSkipsIt()
    {
        TestGame.FreshInstall(tutorialSeen: false);
        TestGame.StartRun();
        int done = 0;
        Tutorial.OnTutorialDone.AddListener(() => done++);

        // Before the first phase the player may do nothing.
        GameHost.Tap();
        Assert.Equal(GenericCharacterStateController.CharacterStates.walking, Hero.currentState);

        GameHost.Wait(2.45f);
        string screen = GameHost.Screen();
        Assert.Contains(JumpHint, screen);
        GameHost.Tap();
        Assert.Equal(GenericCharacterStateController.CharacterStates.jumping, Hero.currentState);

        GameHost.Wait(3f);
        screen = GameHost.Screen();
        Assert.Contains(ShootHint, screen);
        Assert.DoesNotContain(JumpHint, screen);
        // The shoot phase gives no jump.
        GameHost.Tap();
        Assert.Equal(GenericCharacterStateController.CharacterStates.walking, Hero.currentState);

        // The tutorial scores nothing; the run that follows it does.
        Assert.Equal(0, Score);
        GameHost.Drag(-300f, -50f);
        GameHost.Wait(3.5f);
        Assert.Equal(1, done);
        Assert.False(Tutorial.InTutorial);
        Assert.Equal(1, PlayerPrefs.GetInt("TUTORIAL_ALREADY_SEEN_PREF", 0));
        Assert.DoesNotContain("TutorialCanvas", GameHost.Screen());
        Assert.True(Score > 0);

        // The game starts again with what it saved: the run goes straight to play.
        Host.Reset();
        GameScene.Load();
        GameHost.Wait(3f);
        TestGame.StartRun();
        Assert.DoesNotContain("TutorialCanvas", GameHost.Screen());
        Assert.False(Tutorial.InTutorial);
        Assert.True(Score > 0);
        GameHost.Tap();
        Assert.Equal(GenericCharacterStateController.CharacterStates.jumping, Hero.currentState);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AHitInTheTutorialMakesTheHeroRecoverInsteadOfDying(bool debugMode)
    {
        // The debug menu's invincible cheat is off: in the debug scene too the hit lands.
        GameScene.DebugMode = debugMode;
        try
        {
            TestGame.FreshInstall(tutorialSeen: false);
        }
        finally
        {
            GameScene.DebugMode = false;
        }
        TestGame.StartRun();
        int dying = 0;
        Hero.OnCharacterIsDying.AddListener(() => dying++);

        // No jump: the tutorial's spikes hit the hero.
        List<string> seen = new List<string>();
        for (int frame = 0; frame < 7 * Host.FrameRate; frame++)
        {
            Host.RunFrame();
            string state = Hero.currentState + (GamePlayVariables.Instance.WorldIsMoving ? string.Empty : ", world stopped");
            if (seen.Count == 0 || seen[seen.Count - 1] != state)
            {
                seen.Add(state);
            }
        }

        Assert.Equal(new[] { "walking", "damaged, world stopped", "recovering", "walking" }, seen);
        Assert.Equal(0, dying);
        Assert.Equal(0, GamePlayVariables.Instance.deathCount);
        Assert.True(GamePlayVariables.Instance.IsGameStarted);
        Assert.True(Tutorial.InTutorial);
        // The phase goes on: its hint is back and the jump is given back.
        Assert.Contains(JumpHint, GameHost.Screen());
        GameHost.Tap();
        Assert.Equal(GenericCharacterStateController.CharacterStates.jumping, Hero.currentState);
    }
}
