using UnityEngine;
using Xunit;

public class PhysicsTests
{
    [Fact]
    public void TriggersTellTheHeroWhenItEntersAndQuitsADarkZone()
    {
        Host.Reset();
        LayerMask.SetLayerName(12, "DarkZone");
        GameObject hero = new GameObject("Hero", typeof(Rigidbody2D), typeof(BoxCollider2D));
        CharacterEnterDarkZone zoneScript = hero.AddComponent<CharacterEnterDarkZone>();
        int entered = 0, quit = 0;
        zoneScript.OnPlayerEnterDarkZoneEvent.AddListener(() => entered++);
        zoneScript.OnPlayerQuitDarkZoneEvent.AddListener(() => quit++);
        GameObject zoneIn = new GameObject("In", typeof(BoxCollider2D)) { layer = 12, tag = "ZoneIn" };
        zoneIn.GetComponent<BoxCollider2D>().isTrigger = true;
        zoneIn.transform.position = new Vector3(5, 0, 0);
        GameObject zoneOut = new GameObject("Out", typeof(BoxCollider2D)) { layer = 12, tag = "ZoneOut" };
        zoneOut.GetComponent<BoxCollider2D>().isTrigger = true;
        zoneOut.transform.position = new Vector3(10, 0, 0);

        Host.Run(0.1f);
        Assert.Equal(0, entered);
        hero.transform.position = new Vector3(5, 0, 0);
        Host.Run(0.1f);
        Assert.Equal(1, entered);
        Assert.True(zoneScript.isInDarkZone);
        hero.transform.position = new Vector3(10, 0, 0);
        Host.Run(0.1f);
        Assert.Equal(1, quit);
        Assert.False(zoneScript.isInDarkZone);
    }
}
