/*
 * Checks trigger volumes that react only to the player: turning objects on, playing sounds, firing
 * on exit, and parenting the player to a moving platform.
 */
using UnityEngine;
using Xunit;
using static Scene;

public class TriggerTests
{
    /// <summary>
    /// Puts t on the x axis at height 0.9 and runs 0.05 s so that trigger enter and exit events can
    /// fire.
    /// </summary>
    static void MoveTo(Transform t, float x)
    {
        t.position = new Vector3(x, 0.9f, 0);
        Engine.Run(0.05f);
    }

    [Fact]
    public void PlayerEnteringOrLeavingTurnsThingsOnAndPlaysSounds()
    {
        Rig rig = null; GameObject a = null, b = null, c = null, crate = null;
        AudioSource sound = null, sting = null;
        Start(() =>
        {
            rig = new Rig();
            crate = Go("Crate", position: new Vector3(0, 0.9f, 5));
            crate.Add<BoxCollider>();
            a = Go("A", active: false); b = Go("B", active: false); c = Go("C", active: false);
            sound = Go("Speaker").Sound(); sting = Go("StingSpeaker").Sound();
            Rig.Box("T1", new Vector3(10, 1, 0), new Vector3(2, 2, 2), trigger: true).gameObject.Add<activateOnTrigger>(t => t.setActiveObj = a);
            Rig.Box("T2", new Vector3(20, 1, 0), new Vector3(2, 2, 2), trigger: true).gameObject.Add<soundOnTrigger>(t => { t.playSound = true; t.soundFX = sound; t.activateObj = b; });
            Rig.Box("T3", new Vector3(30, 1, 0), new Vector3(2, 2, 2), trigger: true).gameObject.Add<stingTrigger>(t => t.sting = sting);
            Rig.Box("T4", new Vector3(40, 1, 0), new Vector3(2, 2, 2), trigger: true).gameObject.Add<triggerExitActivate>(t => t.obj = c);
        });
        // The crate is not the player, so T1 must stay quiet.
        MoveTo(crate.transform, 10);
        Assert.False(a.activeSelf);
        MoveTo(rig.player.transform, 10);
        Assert.True(a.activeSelf);
        // One-shot triggers remove themselves once used.
        Assert.Null(GameObject.Find("T1"));
        MoveTo(rig.player.transform, 20);
        Assert.True(b.activeSelf);
        Assert.Equal(1, sound.plays);
        Assert.Null(GameObject.Find("T2"));
        MoveTo(rig.player.transform, 30);
        Assert.Equal(1, sting.plays);
        Assert.Null(GameObject.Find("T3"));
        // Entering T4 does nothing; leaving it, at x 45, outside its span of 39 to 41, turns C on.
        MoveTo(rig.player.transform, 40);
        Assert.False(c.activeSelf);
        MoveTo(rig.player.transform, 45);
        Assert.True(c.activeSelf);
    }

    [Fact]
    public void PlatformCarriesThePlayerWhileInside()
    {
        Rig rig = null; GameObject platform = null;
        Start(() =>
        {
            rig = new Rig();
            // The platform spans x 48 to 52, so x 50 is inside and x 0 is outside.
            platform = Rig.Box("Platform", new Vector3(50, 1, 0), new Vector3(4, 2, 4), trigger: true).gameObject;
            platform.Add<parentPlayer>();
        });
        MoveTo(rig.player.transform, 50);
        Assert.Same(platform.transform, rig.player.transform.parent);
        // Moved without a step: the player follows at once through the transform parent, going
        // from z 0 to z 5.
        platform.transform.position += new Vector3(0, 0, 5);
        Assert.Equal(5f, rig.player.transform.position.z, 3);
        MoveTo(rig.player.transform, 0);
        Assert.Null(rig.player.transform.parent);
        // Unparenting keeps the world x of 0 that MoveTo set.
        Assert.Equal(0f, rig.player.transform.position.x, 3);
    }
}
