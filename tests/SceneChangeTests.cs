/*
 * Checks scene changes: level exits by trigger, key, timer and cutscene, and that player stats
 * saved when leaving one level are read back when the next one starts. Each case rebuilds a
 * three-scene engine through Levels and asserts on the active scene's name.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Scene;

public class SceneChangeTests
{
    static string Active => SceneManager.GetActiveScene().name;

    // MainMenu, then A built by the test, then B, a later level that takes the saved stats.
    static void Levels(Action a) => Start(("MainMenu", () => Go("Menu")), ("A", a), ("B", () =>
    {
        Manager(Go("Player"));
        Go("Hp").Add<TextMeshProUGUI>().gameObject.Add<hpText>();
        Go("Shotgun").Add<shotgunScript>();
        Go("Keys").Add<nextMapOnKey>();
    }));

    [Fact]
    public void TriggerSavesStatsAndTheNextLevelTakesThem()
    {
        GameObject fade = null;
        Levels(() =>
        {
            new Rig();
            fade = Go("Fade", active: false);
            Rig.Box("Exit", new Vector3(10, 1, 0), new Vector3(2, 2, 2), trigger: true).gameObject.Add<nextMapOnTrigger>(n => n.fadeOut = fade);
            Go("Crate", position: new Vector3(0, 1, 5)).Add<BoxCollider>();
        });
        Engine.Load(1);
        Engine.Step();
        // These values sit in statics at the moment of exit, and the test expects them to be
        // saved.
        hpText.hpValue = 55; shotgunScript.LoadedAmmo = 1; shotgunScript.AmmoCount = 8;
        // A crate inside the exit trigger must not fire it; only the player does.
        GameObject.Find("Crate").transform.position = new Vector3(10, 1, 0);
        Engine.Run(1);
        Assert.False(fade.activeSelf);
        GameObject.Find("Player").transform.position = new Vector3(10, 0.9f, 0);
        Engine.Run(0.1f);
        Assert.True(fade.activeSelf);
        Assert.Equal("A", Active);
        // The fade turns on at once, and the load follows within 0.5 s.
        Engine.Run(0.5f);
        Assert.Equal("B", Active);
        // B again from its start, with other values held: it takes the saved ones.
        hpText.hpValue = 100; shotgunScript.AmmoCount = 0;
        // Reloading B straight away shows that the saved 55, 1 and 8 replace the 100 and 0 set
        // just before.
        Engine.Load(2);
        Engine.Step();
        Assert.Equal(55f, hpText.hpValue);
        Assert.Equal(1, shotgunScript.LoadedAmmo);
        Assert.Equal(8, shotgunScript.AmmoCount);

        Press(KeyCode.L);
        Assert.Equal("A", Active);
        // A's builder has no nextMapOnKey, so one is added before K can move forward.
        Engine.Build(() => Go("Keys").Add<nextMapOnKey>());
        Press(KeyCode.K);
        Assert.Equal("B", Active);
    }

    [Fact]
    public void TimersKeysAndCutscenesLoadTheirScenes()
    {
        Levels(() => Go("Timer").Add<nextSceneOnTimer>(n => n.waitLength = 1));
        Engine.Load(1);
        Engine.Run(0.9f);
        Assert.Equal("A", Active);
        Engine.Run(0.2f);
        Assert.Equal("B", Active);

        // Levels calls Start again, which resets the engine before each case.
        Levels(() => Go("Timer").Add<nextSceneOnTimer>(n => { n.waitLength = 1; n.returnToMainMenu = true; }));
        Engine.Load(1);
        Engine.Run(1.1f);
        Assert.Equal("MainMenu", Active);

        Levels(() => Go("Restart").Add<restartonkey>());
        Engine.Load(1);
        var first = GameObject.Find("Restart");
        Press(KeyCode.F2);
        Assert.Equal("A", Active);
        // Unity's overloaded == treats a destroyed object as null, which Assert.Null would not;
        // the old Restart object went away with the reload.
        Assert.True(first == null);

        GameObject fade = null, end = null;
        Levels(() => { fade = Go("Fade", active: false); end = Go("End", active: false); end.Add<cutsceneEnd>(c => c.fadeOut = fade); });
        Engine.Load(1);
        Engine.Step();
        end.SetActive(true);
        // Enabling End turns the fade on without a step.
        Assert.True(fade.activeSelf);
        Engine.Run(0.6f);
        Assert.Equal("B", Active);

        Animator shake = null;
        Levels(() => Go("Credits").Add<endCutscene>(c => { c.shakeAnim = shake = c.gameObject.Add<Animator>(); c.waitToScreenShake = 1; c.cutSceneLength = 3; }));
        Engine.Load(1);
        Engine.Run(1.1f);
        // The shake fires once, after the 1 s wait.
        Assert.Equal(1, shake.TriggerCount("takeDamage"));
        Engine.Run(1.8f);
        // At 2.9 s the 3 s cutscene is still running, and by 3.1 s it has gone back to the main
        // menu.
        Assert.Equal("A", Active);
        Engine.Run(0.2f);
        Assert.Equal("MainMenu", Active);
    }
}
