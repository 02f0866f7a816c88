/*
 * Drives the cutscene pieces (door, wake-up intro, scripted dialogues, head bob and bob cycle)
 * through the Scene and Engine harness. Each test builds its objects inside Start, then moves
 * simulated time forward with Engine.Step or Engine.Run. It checks the timing windows through
 * component state, sound play counts and animator trigger counts.
 */
using TMPro;
using UnityEngine;
using UnityStandardAssets.Utility;
using Xunit;
using static Scene;

public class CutsceneTests
{
    [Fact]
    public void DoorMovesOncePerSecondAndPlaysItsStingOnce()
    {
        door d = null;
        // The door is locked both by key and by code and is set to play its sting on opening. The
        // Animator goes on the door's own object so that GetComponent below finds it.
        Start(() => d = Go("Door").Add<door>(x => { x.gameObject.Add<Animator>(); x.doorSFX = x.gameObject.Sound(); x.sting = Go("Sting").Sound(); x.playStingOnOpen = true; x.isLocked = x.isLockedByCode = true; }));
        var anim = d.GetComponent<Animator>();
        // One step lets the door's start-up code run before the test drives it.
        Engine.Step();
        d.openLeft();
        // A close right after an open is refused: the door stays open, justMoved is set and no
        // closeLeft trigger fires.
        d.closeLeft();
        Assert.True(d.b_openLeft && d.justMoved);
        Assert.Equal(0, anim.TriggerCount("closeLeft"));
        // The sting plays within 0.3 s of the first opening.
        Engine.Run(0.3f);
        Assert.Equal(1, d.sting.plays);
        Engine.Run(0.75f);
        // By 1.05 s the door may move again, and opening the right side clears the left flag.
        d.openRight();
        Assert.True(d.b_openRight && !d.b_openLeft);
        Engine.Run(1.05f);
        d.closeRight();
        Engine.Run(1.05f);
        d.openLeft();
        Engine.Run(0.5f);
        // Four moves in all (open left, open right, close right, open left) give four door sounds
        // and two openLeft triggers, but the sting stays at one play.
        Assert.Equal(1, d.sting.plays);
        Assert.Equal(4, d.doorSFX.plays);
        Assert.Equal(2, anim.TriggerCount("openLeft"));
        // Unlocking by password clears only the code lock, and isLocked stays true.
        d.unlockPassword();
        Assert.False(d.isLockedByCode);
        Assert.True(d.isLocked);
    }

    [Fact]
    public void WakeUpIntroHandsControlBackAfterTheAnimation()
    {
        // The intro runs with animationTime 2 and must keep every player control off until it
        // ends.
        Rig rig = null; animationToPlayerTransition intro = null; GameObject body = null;
        Start(() =>
        {
            rig = new Rig();
            body = Go("Body", rig.player.transform);
            intro = Go("Intro").Add<animationToPlayerTransition>(a =>
            {
                a.Anim = a.gameObject.Add<Animator>(); a.mouseScript = rig.look; a.movementScript = rig.move; a.crouchScript = rig.crouchScript;
                a.footstepScript = rig.steps; a.zoomScript = rig.cam.Add<camerazoom>(); a.playerBody = body; a.playerCamera = rig.cam.transform;
                a.animationTime = 2; a.bedSFX = a.gameObject.Sound(); a.stationStingSFX = a.gameObject.Sound();
            });
        });
        Engine.Step();
        // After the first step the look, move, footstep and zoom scripts are all off.
        Assert.False(rig.look.enabled || rig.move.enabled || rig.steps.enabled || intro.zoomScript.enabled);
        // By 3.1 s the getUp trigger has fired once. By 4.6 s the bed sound has played once while
        // movement is still off.
        Engine.Run(3.1f);
        Assert.Equal(1, intro.Anim.TriggerCount("getUp"));
        Engine.Run(1.5f);
        Assert.Equal(1, intro.bedSFX.plays);
        Assert.False(rig.move.enabled);
        // By 5.1 s control is back, the body object and the animator are off, and the camera sits
        // at local (0, 0.8, 0).
        Engine.Run(0.5f);
        Assert.True(rig.look.enabled && rig.move.enabled && rig.steps.enabled && intro.zoomScript.enabled);
        Assert.False(body.activeSelf || intro.Anim.enabled);
        Assert.Equal(new Vector3(0, 0.8f, 0), rig.cam.transform.localPosition);

        // This second intro leaves the body, crouch and sound fields unset. Calling enablePlayer
        // directly must still turn look and movement back on.
        Start(() => { rig = new Rig(); intro = Go("Intro").Add<animationToPlayerTransition>(a => { a.Anim = a.gameObject.Add<Animator>(); a.mouseScript = rig.look; a.movementScript = rig.move; a.footstepScript = rig.steps; a.zoomScript = rig.cam.Add<camerazoom>(); a.playerCamera = rig.cam.transform; }); });
        Engine.Step();
        intro.enablePlayer();
        Assert.True(rig.look.enabled && rig.move.enabled);
    }

    /// <summary>
    /// Builds an NPC Dialogue with one line and its own text, name and HUD objects, plus a box that
    /// starts hidden. active: false makes the whole object start inactive.
    /// </summary>
    static Dialogue Talk(string name, bool active = true) => Go(name, active: active).Add<Dialogue>(d =>
    {
        d.textDisplay = Go(name + "Line").Add<TextMeshProUGUI>(); d.textBox = Go(name + "Box", active: false);
        d.nameDisplay = Go(name + "Name"); d.nameDisplay.Add<TextMeshProUGUI>(); d.hud = Go(name + "Hud"); d.sentences = new[] { "..." };
    });

    [Fact]
    public void ScriptedDialoguesStartAfterTheirWaits()
    {
        Dialogue first = null, second = null, third = null; GameObject timeline = null, hud = null, pistol = null, torch = null;
        cutsceneSwitchCamera switcher = null; textCutScene cut = null; npc villager = null;
        Start(() =>
        {
            Manager(Go("Player"));
            first = Talk("First"); second = Talk("Second", active: false); third = Talk("Third");
            hud = Go("HUD");
            Go("Begin").Add<startDialogueBeginning>(s => { s.dialogueScript = first; s.isCutscene = false; s.hud = hud; });
            timeline = Go("Timeline");
            switcher = Go("Switch").Add<cutsceneSwitchCamera>(c => { c.waitTime = 1; c.timeline = timeline; c.camera1 = Go("Cam1"); c.vehicleSFX = c.gameObject.Sound(); c.dialogueObj = second.gameObject; });
            villager = Go("Villager", active: false).Add<npc>();
            pistol = Go("Pistol", active: false); torch = Go("Torch", active: false);
            var rig = new Rig(50);
            cut = Go("Cut").Add<textCutScene>(t =>
            {
                t.dialogueScript = third; t.playerPistolObj = pistol; t.pistolEquipSFX = t.gameObject.Sound(); t.npcScripts = new[] { villager }; t.activateTextTime = 2;
                t.flashLightScript = Go("Flashlight").Add<toggleflashlight>(f => { f.torchlight = torch; f.torchSfx = f.gameObject.Sound(); });
                t.animToPlayerTransitionScript = Go("Intro", active: false).Add<animationToPlayerTransition>(a => { a.Anim = a.gameObject.Add<Animator>(); a.mouseScript = rig.look; a.movementScript = rig.move; a.footstepScript = rig.steps; a.zoomScript = rig.cam.Add<camerazoom>(); a.playerCamera = rig.cam.transform; });
            });
        });
        // On the first step the player is already interacting, the HUD is hidden and the
        // villager's view radius is 0, while the first box still waits.
        Engine.Step();
        Assert.True(PlayerManager.isInteracting);
        Assert.False(hud.activeSelf || first.textBox.activeSelf);
        Assert.Equal(0f, villager.fovRadius);
        // Timeline of this test: the first box shows by 0.5 s. By 1.0 s the timeline is off and
        // the vehicle sound has played, with the second dialogue still inactive. The second
        // dialogue shows by 1.55 s and the third box by 2.05 s.
        Engine.Run(0.5f);
        Assert.True(first.textBox.activeSelf);
        Engine.Run(0.5f);
        Assert.False(timeline.activeSelf);
        Assert.Equal(1, switcher.vehicleSFX.plays);
        Assert.False(second.gameObject.activeSelf);
        Engine.Run(0.55f);
        Assert.True(second.gameObject.activeSelf && second.textBox.activeSelf);
        Engine.Run(0.5f);
        Assert.True(third.textBox.activeSelf);

        // activate shows the pistol and plays its sound at once. 0.4 s later the torch is on, the
        // static torchOn flag is set and the villager's view radius is 10.
        cut.activate();
        Assert.True(pistol.activeSelf);
        Assert.Equal(1, cut.pistolEquipSFX.plays);
        Engine.Run(0.4f);
        Assert.True(torch.activeSelf && toggleflashlight.torchOn);
        Assert.Equal(10f, villager.fovRadius);
    }

    [Fact]
    public void CutsceneHeadBobSwaysAroundTheStart()
    {
        cutsceneHeadBob slow = null, fast = null;
        Start(() =>
        {
            // Each bob puts its head holder at (0, 1, 0) so that the sway is measured from there.
            // faster picks the quicker variant.
            cutsceneHeadBob Bob(bool faster) => Go("Bob").Add<cutsceneHeadBob>(b => { b.headBobHolder = Go("Head", b.transform, new Vector3(0, 1, 0)).transform; b.weaponBobHolder = Go("Weapon", b.transform).transform; b.faster = faster; });
            slow = Bob(false); fast = Bob(true);
        });
        float maxSlow = 0, maxFast = 0;
        for (int i = 0; i < 300; i++)
        {
            Engine.Step();
            // Clamp with the running maximum as its lower bound keeps the larger of the new
            // distance and the old maximum, capped at 1. For example, 0.015 after 0.012 gives
            // 0.015, and a later 0.010 keeps 0.015.
            maxSlow = Mathf.Clamp(Vector3.Distance(slow.headBobHolder.localPosition, new Vector3(0, 1, 0)), maxSlow, 1);
            maxFast = Mathf.Clamp(Vector3.Distance(fast.headBobHolder.localPosition, new Vector3(0, 1, 0)), maxFast, 1);
        }
        // Over 300 steps the slow bob peaks between 0.012 and 0.022 and the fast one between 0.018
        // and 0.029. The fast bob also moves the weapon holder.
        Assert.InRange(maxSlow, 0.012f, 0.022f);
        Assert.InRange(maxFast, 0.018f, 0.029f);
        Assert.NotEqual(Vector3.zero, fast.weaponBobHolder.localPosition);
    }

    [Fact]
    public void BobCycleRisesToItsAmountAndBackToZero()
    {
        var bob = new LerpControlledBob { BobDuration = 0.2f, BobAmount = 0.1f };
        MonoBehaviour host = null;
        // Any MonoBehaviour can host the coroutine. The cycle starts only after Start returns, so
        // the host exists.
        Start(() => host = Go("Host").Add<audioManager>());
        host.StartCoroutine(bob.DoBobCycle());
        // With BobDuration 0.2 and BobAmount 0.1, the offset is near its peak just before 0.2 s
        // and partway back down at 0.29 s. It is exactly 0 once the cycle has ended, by 0.49 s.
        Engine.Run(0.19f);
        Assert.InRange(bob.Offset(), 0.08f, 0.1f);
        Engine.Run(0.1f);
        Assert.InRange(bob.Offset(), 0.03f, 0.07f);
        Engine.Run(0.2f);
        Assert.Equal(0f, bob.Offset());
    }
}
