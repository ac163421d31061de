/*
 * Checks the bow controls during a run. A drag draws the bow with a dotted preview, and its
 * release fires an arrow opposite the pull. Drags inside the dead zone fire nothing, and the
 * invert option mirrors the shot. Shots are spaced by the minimum delay, a hit on the hero leaves
 * no arrow in flight, and past the first gap the preview starts at the bow of the hero still
 * playing. Shots are counted through the bow's OnArrowFiredEvent or the children of the arrow
 * container.
 */
using UnityEngine;
using Xunit;

public class ShootingTests
{
    static ArcherCharacterStateController Hero { get { return (ArcherCharacterStateController)Kit.Field(TestGame.Game, "m_viking"); } }

    static ArcherBowScript Bow { get { return Hero.GetComponent<ArcherBowScript>(); } }

    /// <summary>The arrows in flight.</summary>
    static Transform Arrows { get { return ((GameObject)Kit.Field(Bow, "arrowContainer")).transform; } }

    /// <summary>
    /// This is the prefix of the main preview's line in the screen and bow dumps, and its absence
    /// means no preview is drawn.
    /// </summary>
    const string Preview = "preview MainTrajectoryPointsContainer: ";

    [Fact]
    public void ADragDrawsTheBowWithAPreviewAndItsReleaseFiresAnArrowTheWayOfThePull()
    {
        TestGame.FreshInstall();
        TestGame.StartRun();

        // Pulled back left and down: the preview rises to the right.
        GameHost.Draw(-200f, -100f);
        string drawn = GameHost.Screen();
        Assert.Contains(Preview + GamePlayVariables.Instance.predictionPointsNumber + " dots", drawn);
        // The shoot helper is an option, off on a fresh install.
        Assert.DoesNotContain("shoot helper", drawn);
        Assert.Equal(0, Arrows.childCount);

        GameHost.Release();
        Assert.DoesNotContain(Preview, GameHost.Screen());
        Assert.Equal(1, Arrows.childCount);
        Transform arrow = Arrows.GetChild(0);
        ArcherArrowCustomPhysic flight = arrow.GetComponent<ArcherArrowCustomPhysic>();
        // Pulled back (-200, -100), the arrow's horizontal speed over its vertical force is 200 /
        // 100 = 2, compared to one decimal place.
        Assert.Equal(2f, flight.AppliedHorizontalSpeed / flight.AppliedVerticalForce, 1);
        Vector3 launched = arrow.position;
        GameHost.Wait(0.1f);
        // In 0.1 s the arrow must move more than 3 units right and 1 unit up from its launch
        // point.
        Assert.True(arrow.position.x > launched.x + 3f && arrow.position.y > launched.y + 1f, "the arrow flies up to the right: " + arrow.position);
    }

    [Fact]
    public void ADragShorterThanTheDeadZoneFiresNothing()
    {
        TestGame.FreshInstall();
        TestGame.StartRun();
        int shots = 0;
        Bow.OnArrowFiredEvent.AddListener(() => shots++);

        // A pull of (-60, -40), about 72 units long, stays inside the dead zone; the later (-120,
        // -40), about 126 units, is outside it.
        GameHost.Draw(-60f, -40f);
        Assert.DoesNotContain(Preview, GameHost.Screen());
        GameHost.Release();
        GameHost.Wait(0.5f);
        Assert.Equal(0, shots);

        GameHost.Drag(-120f, -40f);
        Assert.Equal(1, shots);
    }

    [Fact]
    public void TheInvertShootOptionMirrorsTheShot()
    {
        TestGame.FreshInstall();
        GameHost.Click("MenuUI/MainMenu/OptionsButton");
        GameHost.Wait(0.5f);
        GameHost.Click("OptionsMenu/List/InvertShootToggle");
        GameHost.Click("OptionsMenu/BackButton");
        GameHost.Wait(0.5f);
        TestGame.StartRun();

        GameHost.Drag(-200f, -100f);
        ArcherArrowCustomPhysic flight = Arrows.GetChild(0).GetComponent<ArcherArrowCustomPhysic>();
        // Mirrored, both components turn negative while their ratio stays 2, as for the same pull
        // without the option.
        Assert.True(flight.AppliedHorizontalSpeed < 0f && flight.AppliedVerticalForce < 0f, "the arrow goes the way of the swipe");
        Assert.Equal(2f, flight.AppliedHorizontalSpeed / flight.AppliedVerticalForce, 1);
    }

    [Fact]
    public void ShotsAreSpacedByTheHerosMinimumDelay()
    {
        TestGame.FreshInstall();
        TestGame.StartRun();
        int shots = 0;
        Bow.OnArrowFiredEvent.AddListener(() => shots++);

        GameHost.Drag(-200f, -100f);
        float fired = Time.time;
        // The finger draws again at once and is held: the bow waits out the hero's delay.
        GameHost.Draw(-200f, -100f);
        Assert.DoesNotContain(Preview, GameHost.Bow());
        // The preview reappearing marks the moment the bow accepts the held draw; a 2-second cap
        // keeps the loop from running forever.
        while (!GameHost.Bow().Contains(Preview) && Time.time < fired + 2f)
        {
            Host.RunFrame();
        }
        // The wait since the first shot must fall between nottMinDelayBetweenShots and 0.1 s past
        // it.
        Assert.InRange(Time.time - fired, GamePlayVariables.Instance.nottMinDelayBetweenShots, GamePlayVariables.Instance.nottMinDelayBetweenShots + 0.1f);
        GameHost.Release();
        // The release after the delay fires the second arrow.
        Assert.Equal(2, shots);
    }

    [Fact]
    public void AHitOnTheHeroPoolsEveryArrowInFlight()
    {
        TestGame.FreshInstall();
        // Every brick after the start holds one small guard, which walks into the hero.
        TestGame.OnlyBrick(PoolableObject.Types.Brick_1_Default);
        TestGame.StartRun();
        GameHost.Wait(5.5f);

        // Two high shots over the guard's head, still in the air when it comes.
        GameHost.Drag(-60f, -90f);
        GameHost.Wait(0.1f);
        // The second shot leaves 0.1 s after the first, so both are in the air together.
        GameHost.Drag(-60f, -90f);
        int inFlight = Arrows.childCount;
        // inFlight is sampled before each frame, so when the hero turns damaged it still holds the
        // count from the frame before the hit; the loop stops at 15 s of game time.
        while (Hero.currentState != GenericCharacterStateController.CharacterStates.damaged && Time.time < 15f)
        {
            inFlight = Arrows.childCount;
            Host.RunFrame();
        }
        Assert.Equal(GenericCharacterStateController.CharacterStates.damaged, Hero.currentState);
        Assert.Equal(2, inFlight);
        // After the hit frame, every arrow has left the container.
        Assert.Equal(0, Arrows.childCount);
    }

    [Fact]
    public void PastAGapThePreviewStillStartsAtThePlayingHerosBow()
    {
        TestGame.FreshInstall();
        TestGame.StartRun();
        GameHost.Wait(7.6f);
        TestGame.ShootTheFirstGuards();
        // The jump over the first gap, where the heroes not chosen fall.
        GameHost.Wait(12.2f);
        GameHost.Tap();
        GameHost.Wait(4f);

        GameHost.Draw(-300f, 0f);
        // The first preview dot is expected at (2.0, 1.3), the bow of the hero still playing after
        // the jump.
        Assert.Contains(Preview + "10 dots from (2.0, 1.3)", GameHost.Screen());
        GameHost.Release();
    }
}
