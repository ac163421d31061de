/*
 * Steps the hero through taps, a pause and three kinds of death, and checks the states it passes
 * through. Hero reads the GameManager's m_viking field through Kit.Field. Watch runs frames one at
 * a time and records each change of state, adding ", world stopped" when the world is not moving,
 * so a test can compare a whole sequence in one assert. Deaths are recorded through the hero's
 * OnCharacterIsDying event, with the death type read at that moment.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class HeroTests
{
    static ArcherCharacterStateController Hero { get { return (ArcherCharacterStateController)Kit.Field(TestGame.Game, "m_viking"); } }

    /// <summary>
    /// Runs frames and returns the hero's states in the order they came, with the world's stops.
    /// </summary>
    static List<string> Watch(float seconds)
    {
        List<string> seen = new List<string>();
        // The frame count is seconds times the host frame rate, rounded: at 60 frames per second,
        // 1.5 s gives 90 frames.
        for (int frame = 0; frame < Mathf.RoundToInt(seconds * Host.FrameRate); frame++)
        {
            Host.RunFrame();
            string state = Hero.currentState + (GamePlayVariables.Instance.WorldIsMoving ? string.Empty : ", world stopped");
            // An entry is added only when it differs from the last one, so a state held for many
            // frames appears once, and a state that comes back later appears again.
            if (seen.Count == 0 || seen[seen.Count - 1] != state)
            {
                seen.Add(state);
            }
        }
        return seen;
    }

    [Fact]
    public void ATapMakesTheHeroLeaveTheGroundAndLandWalking()
    {
        TestGame.FreshInstall();
        TestGame.StartRun();
        float ground = Hero.transform.position.y;

        GameHost.Tap();
        Assert.Equal(GenericCharacterStateController.CharacterStates.jumping, Hero.currentState);
        GameHost.Wait(0.5f);
        Assert.True(Hero.transform.position.y > ground + 2f);

        Assert.Equal(new[] { "jumping", "falling", "walking" }, Watch(1.5f));
        // Landing puts the hero back at its starting height, to three decimal places.
        Assert.Equal(ground, Hero.transform.position.y, 3);
    }

    [Fact]
    public void NoJumpWhilePausedNorAgainHighInTheAir()
    {
        TestGame.FreshInstall();
        TestGame.StartRun();
        float ground = Hero.transform.position.y;

        // Escape pauses the game, and the tap between the two presses must not start a jump.
        GameHost.Key("Escape");
        GameHost.Tap();
        GameHost.Key("Escape");
        Assert.Equal(GenericCharacterStateController.CharacterStates.walking, Hero.currentState);
        Assert.Equal(ground, Hero.transform.position.y, 3);

        // A tap on the way down, far from the ground, does not start another jump.
        GameHost.Tap();
        // 0.8 s after the tap the hero is past the top of the jump and falling.
        GameHost.Wait(0.8f);
        Assert.Equal(GenericCharacterStateController.CharacterStates.falling, Hero.currentState);
        GameHost.Tap();
        Assert.Equal(GenericCharacterStateController.CharacterStates.falling, Hero.currentState);
        GameHost.Wait(0.5f);
        Assert.Equal(GenericCharacterStateController.CharacterStates.walking, Hero.currentState);
    }

    [Fact]
    public void AnEnemyHitKillsTheHeroTheWorldStopsAndGameOverFollows()
    {
        TestGame.FreshInstall();
        TestGame.StartRun();
        List<ReviveMenu.DeathType> deaths = new List<ReviveMenu.DeathType>();
        Hero.OnCharacterIsDying.AddListener(() => deaths.Add(Hero.deathType));

        // No shot: the first guard reaches the hero.
        Assert.Equal(new[] { "walking", "damaged", "dying, world stopped" }, Watch(12f));
        Assert.Equal(new[] { ReviveMenu.DeathType.HitByEnemy }, deaths);
        Assert.False(GamePlayVariables.Instance.IsGameStarted);
        // The death clears the run's started flag and counts one death.
        Assert.Equal(1, GamePlayVariables.Instance.deathCount);

        int score = TestGame.Game.GetComponent<ScoringModel>().currentScore;
        GameHost.Wait(3f);
        // The score does not change while the game waits after the death, and the end screen shows
        // that same score 6 s later.
        Assert.Equal(score, TestGame.Game.GetComponent<ScoringModel>().currentScore);
        GameHost.Wait(6f);
        Assert.Contains("EndScreen/Score: " + score, GameHost.Screen());
    }

    [Theory]
    [InlineData(PoolableObject.Types.Brick_1_Hazard_GroundSpikes_Small, ReviveMenu.DeathType.HitBySpike, "walking", "damaged", "dying, world stopped")]
    [InlineData(PoolableObject.Types.Brick_1_Jump_Small, ReviveMenu.DeathType.FallToDeath, "walking", "falling", "falling_to_death", "dying, world stopped")]
    public void SpikesOrAFallKillTheHero(PoolableObject.Types brick, ReviveMenu.DeathType deathType, params string[] states)
    {
        // Each case lists the states the hero goes through: spikes damage it, a gap drops it into
        // falling_to_death, and both end with the world stopped.
        TestGame.FreshInstall();
        // The designer's debug choice: every brick after the start is this one (spikes, or a gap).
        TestGame.OnlyBrick(brick);
        TestGame.StartRun();
        List<ReviveMenu.DeathType> deaths = new List<ReviveMenu.DeathType>();
        Hero.OnCharacterIsDying.AddListener(() => deaths.Add(Hero.deathType));

        Assert.Equal(states, Watch(9f));
        Assert.Equal(new[] { deathType }, deaths);
        Assert.False(GamePlayVariables.Instance.IsGameStarted);
    }
}
