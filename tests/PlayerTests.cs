/*
 * Tests the player controls on Rig: mouse look, the stationary look, the sensitivity slider, walk,
 * run and crouch speeds, gravity and ceilings, crouch standing checks, stamina, footsteps, zoom
 * and the flashlight. Much of this state is static, such as changeMouseSensitivity.sensitivity,
 * PlayerManager.isInteracting, Pause.isPaused, crouch.isCrouching, staminaBar.canRun and
 * toggleflashlight.torchOn. Tests set the statics they depend on.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Scene;

public class PlayerTests
{
    [Fact]
    public void MouseTurnsBodyAndPitchesCameraWithinNinety()
    {
        // At sensitivity 2, a mouse x of 10 turns the body 20 degrees. A mouse y of 100 would
        // pitch 200 but is clamped to -90, which localRotation reports as 270.
        changeMouseSensitivity.sensitivity = 2;
        Rig rig = null;
        Start(() => rig = new Rig());
        Engine.Step();
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Engine.Mouse(10, 0); Engine.Step();
        Assert.Equal(20f, rig.player.transform.eulerAngles.y, 2);
        Engine.Mouse(0, 100); Engine.Step();
        Assert.Equal(-90f, rig.look.xAxisRotation);
        Assert.Equal(270f, rig.cam.transform.localRotation.eulerAngles.x, 2);

        // Mouse moves made while interacting or paused change nothing: the yaw stays at 20 and the
        // pitch at -90.
        PlayerManager.isInteracting = true;
        Engine.Mouse(10, -10); Engine.Step();
        Pause.isPaused = true; PlayerManager.isInteracting = false;
        Engine.Mouse(10, -10); Engine.Step();
        Pause.isPaused = false;
        Assert.Equal(20f, rig.player.transform.eulerAngles.y, 2);
        Assert.Equal(-90f, rig.look.xAxisRotation);
    }

    [Fact]
    public void StationaryLookClampsYawToo()
    {
        changeMouseSensitivity.sensitivity = 1;
        mouseLookStationary look = null;
        Start(() =>
        {
            var body = Go("Body");
            look = Go("Cam", body.transform).Add<mouseLookStationary>(l => { l.playerObj = body.transform; l.yRotationAmmount = 45; });
        });
        // At sensitivity 1, 500 of mouse x is clamped by yRotationAmmount: yAxisRotation reads -45
        // and the body's yaw reads 45.
        Engine.Mouse(500, 0); Engine.Step();
        Assert.Equal(-45f, look.yAxisRotation);
        Assert.Equal(45f, look.playerObj.eulerAngles.y, 2);
    }

    [Fact]
    public void SliderSetsSensitivityAndShowsPercentage()
    {
        Rig rig = null; Slider slider = null; TextMeshProUGUI label = null;
        changeMouseSensitivity.sensitivity = 5;
        Start(() =>
        {
            rig = new Rig();
            label = Go("%sensitivityText").Add<TextMeshProUGUI>();
            slider = Go("Slider").Add<Slider>();
            Go("Sensitivity").Add<changeMouseSensitivity>(c => c.slider = slider);
        });
        Engine.Step();
        // The slider starts from the static sensitivity of 5.
        Assert.Equal(5f, slider.value);
        slider.value = 7.5f;
        Engine.Step(); Engine.Step();
        Assert.Equal(7.5f, rig.look.sensitivity);
        Assert.Equal(7.5f, changeMouseSensitivity.sensitivity);
        // Both labels match the value over 15 as a percent: 7.5 gives 50% and 3 gives 20%.
        Assert.Equal("50%", label.text);

        // A scene whose player manager has no mouse look still follows the slider.
        Start(() =>
        {
            Manager(Go("Player"));
            label = Go("%sensitivityText").Add<TextMeshProUGUI>();
            slider = Go("Slider").Add<Slider>();
            Go("Sensitivity").Add<changeMouseSensitivity>(c => c.slider = slider);
        });
        Engine.Step();
        slider.value = 3;
        Engine.Step(); Engine.Step();
        Assert.Equal(3f, changeMouseSensitivity.sensitivity);
        Assert.Equal("20%", label.text);
    }

    /// <summary>
    /// Holds the keys and runs 0.2 s to get up to speed, then returns how far z changed over the
    /// next given number of seconds.
    /// </summary>
    static float Moved(Rig rig, float seconds, params KeyCode[] keys)
    {
        Engine.Hold(keys);
        Engine.Run(0.2f);
        float z = rig.player.transform.position.z;
        Engine.Run(seconds);
        return rig.player.transform.position.z - z;
    }

    [Fact]
    public void WalksRunsAndCrouchWalksAtTheirSpeeds()
    {
        Rig rig = null;
        Start(() => rig = new Rig());
        Engine.Run(0.3f);
        Vector3 origin = rig.head.transform.localPosition;
        // Walking covers 6 per second and running 12. Crouching caps movement at 3 even with shift
        // held, and moving shifts the head from its resting position.
        Assert.Equal(6f, Moved(rig, 1, KeyCode.W), 1);
        Assert.NotEqual(origin, rig.head.transform.localPosition);
        Assert.Equal(12f, Moved(rig, 1, KeyCode.W, KeyCode.LeftShift), 1);
        Assert.True(rig.move.isRunning);
        Press(KeyCode.LeftControl);
        Assert.Equal(3f, Moved(rig, 1, KeyCode.W, KeyCode.LeftShift), 1);

        PlayerManager.isInteracting = true;
        // While interacting, held keys move the player nowhere.
        Assert.Equal(0f, Moved(rig, 1, KeyCode.W));
    }

    [Fact]
    public void GravityLandsOnTheFloorAndACeilingStopsTheRise()
    {
        Rig rig = null;
        Start(() => { rig = new Rig(); rig.player.transform.position = new Vector3(0, 4, 0); });
        Engine.Step();
        Assert.False(rig.move.Grounded);
        Engine.Run(2);
        Assert.True(rig.move.Grounded);
        // Dropped from y = 4, the player settles grounded at 0.9.
        Assert.Equal(0.9f, rig.player.transform.position.y, 2);

        Start(() => { rig = new Rig(); Rig.Box("Ceiling", new Vector3(0, 3.5f, 0), new Vector3(10, 1, 10)); });
        rig.move.gravity = 5;
        // The head meets the ceiling at about 0.7 s (the player at 2.1); by 1 s it has fallen away.
        Engine.Run(1);
        Assert.True(rig.player.transform.position.y < 1.8f);
    }

    [Fact]
    public void CrouchLowersAndStandsUnlessSomethingIsAbove()
    {
        Rig rig = null;
        Start(() => rig = new Rig());
        Press(KeyCode.LeftControl);
        Assert.True(crouch.isCrouching);
        // Crouching sets the controller height to 0.5 and moves the ground check down half of that
        // (-0.25); standing gives 1.8 and -0.9.
        Assert.Equal(0.5f, rig.controller.height);
        Assert.Equal(-0.25f, rig.groundCheck.transform.localPosition.y, 3);

        Engine.Run(0.3f);
        // A slab 1.2 above the crouched player blocks both ways of standing up.
        var ceiling = Rig.Box("Low", rig.player.transform.position + new Vector3(0, 1.2f, 0), new Vector3(4, 0.2f, 4));
        Press(KeyCode.LeftControl);
        Press(KeyCode.Space);
        Assert.True(crouch.isCrouching);

        Object.Destroy(ceiling.gameObject);
        Engine.Step();
        // With the slab gone, Space stands the player up.
        Press(KeyCode.Space);
        Assert.False(crouch.isCrouching);
        Assert.Equal(1.8f, rig.controller.height);
        Assert.Equal(-0.9f, rig.groundCheck.transform.localPosition.y, 3);
        // Control pressed right after standing is ignored; after 0.3 s it crouches again.
        Press(KeyCode.LeftControl);
        Assert.False(crouch.isCrouching);
        Engine.Run(0.3f);
        Press(KeyCode.LeftControl);
        Assert.True(crouch.isCrouching);
    }

    [Fact]
    public void RunningDrainsStaminaAndEmptyLocksRunning()
    {
        Rig rig = null; Image bar = null; TextMeshProUGUI count = null; GameObject barObj = null;
        Start(() =>
        {
            rig = new Rig();
            barObj = Go("StaminaBarObj");
            bar = Go("Bar", barObj.transform).Add<Image>();
            bar.gameObject.Add<staminaBar>();
            count = Go("Count").Add<TextMeshProUGUI>();
            count.gameObject.Add<staminaCount>();
            Go("Toggle").Add<toggleStamina>(t => t.staminaBarObj = barObj);
        });
        Engine.Step();
        Assert.False(barObj.activeSelf);
        Engine.Hold(KeyCode.W, KeyCode.LeftShift);
        Engine.Run(2);
        // Two seconds of running shows the bar, with the fill at about 0.8 and the count at about
        // 86.
        Assert.True(barObj.activeSelf);
        Assert.InRange(bar.fillAmount, 0.79f, 0.83f);
        Assert.InRange(staminaCount.staminaValue, 85f, 88f);

        // Forcing the bar near empty locks running within 0.5 s.
        bar.fillAmount = 0.01f;
        Engine.Run(0.5f);
        Assert.False(staminaBar.canRun);
        Assert.False(rig.move.isRunning);
        Engine.Hold();
        Engine.Run(2.3f);
        // After release the bar reads 0 at 2.3 s, and running unlocks within another 1.5 s.
        Assert.Equal(0f, bar.fillAmount);
        Engine.Run(1.5f);
        Assert.True(staminaBar.canRun);
        Engine.Hold(KeyCode.W, KeyCode.LeftShift);
        Engine.Step(); Engine.Step();
        Assert.True(rig.move.isRunning);

        Engine.Hold();
        Engine.Run(9);
        // A 9 s rest refills the bar to 1 and hides it again.
        Assert.Equal(1f, bar.fillAmount);
        Assert.False(barObj.activeSelf);
    }

    [Fact]
    public void FootstepsPlayWhileMovingOnTheGround()
    {
        Rig rig = null;
        Start(() => rig = new Rig());
        Engine.Run(0.1f);
        Engine.Hold(KeyCode.W);
        Engine.Run(1);
        // Walking for 1 s gives 2 steps and standing still gives none. Running for 1 s adds 3 more
        // using the "run1" clip, and interacting adds none.
        Assert.Equal(2, rig.stepSound.plays);
        Engine.Hold();
        Engine.Run(1);
        Assert.Equal(2, rig.stepSound.plays);
        Engine.Hold(KeyCode.W, KeyCode.LeftShift);
        Engine.Run(1);
        Assert.Equal(5, rig.stepSound.plays);
        Assert.Equal("run1", rig.stepSound.clip.name);

        PlayerManager.isInteracting = true;
        Engine.Run(1);
        Assert.Equal(5, rig.stepSound.plays);
    }

    [Fact]
    public void ZoomEasesTheViewAndIsRefusedWhileRunning()
    {
        Rig rig = null;
        Start(() => { rig = new Rig(); rig.cam.Add<camerazoom>(); });
        var camera = rig.cam.GetComponent<Camera>();
        Engine.Hold(KeyCode.Mouse1);
        Engine.Step();
        Assert.True(camerazoom.isZoomed);
        // The first zoomed step starts easing the field of view down from 65. It reaches 40 by 1.5
        // s, and running cancels the zoom and eases back to 65.
        Assert.InRange(camera.fieldOfView, 60f, 65f);
        Engine.Run(1.5f);
        Assert.Equal(40f, camera.fieldOfView, 0);
        Engine.Hold(KeyCode.Mouse1, KeyCode.W, KeyCode.LeftShift);
        Engine.Run(1.5f);
        Assert.False(camerazoom.isZoomed);
        Assert.Equal(65f, camera.fieldOfView, 0);
    }

    [Fact]
    public void FlashlightTogglesWithTheExtraLights()
    {
        toggleflashlight torch = null; GameObject light = null, extra = null;
        Start(() =>
        {
            light = Go("Torch"); extra = Go("Extra", active: false);
            torch = Go("Player").Add<toggleflashlight>(t => { t.torchlight = light; t.additionalLights = new[] { extra }; t.torchSfx = t.gameObject.Sound(); });
        });
        Engine.Step();
        Assert.False(light.activeSelf);
        Press(KeyCode.F);
        Assert.True(toggleflashlight.torchOn && light.activeSelf && extra.activeSelf);
        Press(KeyCode.F);
        Assert.False(toggleflashlight.torchOn || light.activeSelf || extra.activeSelf);
        torch.turnOnFlashLight();
        Assert.True(toggleflashlight.torchOn && extra.activeSelf);
        // One sound plays per switch: on, off, then on again through turnOnFlashLight.
        Assert.Equal(3, torch.torchSfx.plays);

        var dead = Go("DeadTorch", active: false);
        // Built while torchOn is still true, the dead player's flashlight starts active.
        Engine.Build(() => Go("DeadPlayer").Add<deadPlayerFlashLight>(d => d.flashLight = dead));
        Assert.True(dead.activeSelf);
    }
}
