using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void ThePlayButtonStartsARunWithTheWorldMoving()
    {
        TestGame.FreshInstall();
        Assert.Contains("Play", GameHost.Screen());
        Assert.False(Camera.main.name == "MainCamera");

        TestGame.StartRun();
        Assert.Equal("MainCamera", Camera.main.name);
        Assert.True(GamePlayVariables.Instance.WorldIsMoving);
        Assert.Contains("walking", GameHost.State());
    }
}
