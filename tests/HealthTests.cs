/*
 * Drives the player's health through a built scene and checks the results. Build wires the rig,
 * blood overlays, death screen, HUD, canvas and a dead-player prefab into playerHealth, then adds
 * an hp label and bar that read the shared static hpText.hpValue. Hit makes damage by placing a
 * tagged trigger box on the player and then removing it. One test checks damage per hit, the
 * cooldown and the vignette; the other checks that a fall kill switches to the dead view.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Scene;

public class HealthTests
{
    Rig rig;
    playerHealth health;
    GameObject blood, bloodUI, deathScreen, hud, deadPlayer;
    TextMeshProUGUI hpLabel;
    Image bar;
    Canvas canvas;

    void Build()
    {
        rig = new Rig();
        blood = Go("AnimatedBlood", active: false);
        bloodUI = Go("BloodUI", active: false);
        deathScreen = Go("DeathScreen", active: false);
        hud = Go("HUD");
        canvas = Go("Canvas").Add<Canvas>();
        deadPlayer = Engine.Prefab("DeadPlayer");
        var deadCam = Go("DeadCam", deadPlayer.transform).Add<Camera>();
        deadPlayer.Add<cameraRef>(r => r.cam = deadCam);
        health = rig.player.Add<playerHealth>(h =>
        {
            // shakeAnim is the player's own Animator, the one the first test later counts
            // "takeDamage" triggers on.
            h.shakeAnim = h.gameObject.GetComponent<Animator>(); h.deadPlayer = deadPlayer; h.animatedBloodUI = blood; h.bloodUI = bloodUI;
            h.deathScreen = deathScreen; h.disableUI.Add(hud); h.canvas = canvas; h.source = h.gameObject.Sound();
            h.clips = new[] { AudioClip.Create("hurt", 0.3f) };
        });
        hpLabel = Go("HpText").Add<TextMeshProUGUI>();
        hpLabel.gameObject.Add<hpText>(t => t.isFirstLevel = true);
        bar = Go("HpBar").Add<Image>();
        bar.gameObject.Add<healthBar>();
    }

    // A hit trigger moved onto the player for a moment, as an enemy's swing does.
    static void Hit(string tag)
    {
        var t = Rig.Box("Swing", new Vector3(0, 0.9f, 0), Vector3.one, tag, trigger: true);
        // The trigger stays for two steps, and the third step lets Unity's deferred Destroy take
        // effect before the caller asserts.
        Engine.Step(); Engine.Step();
        Object.Destroy(t.gameObject);
        Engine.Step();
    }

    [Fact]
    public void HitsTakeHealthWithCooldownsAndShowTheVignette()
    {
        Start(Build);
        Engine.Step();
        Hit("EnemyHitTrigger");
        // A light hit takes 15, so 100 becomes 85.
        Assert.Equal(85f, hpText.hpValue);
        Assert.True(blood.activeSelf);
        // This heavy hit lands inside the cooldown and changes nothing; the one after 0.3 s takes
        // 25, so 85 becomes 60.
        Hit("EnemyHitTriggerHeavy");
        Assert.Equal(85f, hpText.hpValue);
        Engine.Run(0.3f);
        Hit("EnemyHitTriggerHeavy");
        Assert.Equal(60f, hpText.hpValue);
        Engine.Run(1.1f);
        Assert.False(blood.activeSelf);
        // 60 hp shows as "+60%" and as a bar fill of 0.6.
        Assert.Equal("+60%", hpLabel.text);
        Assert.Equal(0.6f, bar.fillAmount, 3);
        Assert.Equal(2, rig.player.GetComponent<Animator>().TriggerCount("takeDamage"));

        // Each direct call takes 5, and the back-to-back second call is ignored (60 to 55); after
        // 1.05 s another call gets through (55 to 50).
        health.takeDamage();
        health.takeDamage();
        Assert.Equal(55f, hpText.hpValue);
        Engine.Run(1.05f);
        health.takeDamage();
        Assert.Equal(50f, hpText.hpValue);
    }

    [Fact]
    public void FallKillShowsTheDeathScreenAndTheDeadPlayer()
    {
        Start(Build);
        Engine.Step();
        Hit("fallKill");
        Assert.True(playerHealth.playerIsDead);
        Assert.True(deathScreen.activeSelf && bloodUI.activeSelf);
        // Death destroys the animated blood object, so Unity's overloaded == compares it equal to
        // null.
        Assert.True(blood == null);
        Assert.False(hud.activeSelf || rig.player.activeSelf);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Cursor.visible);
        var dead = GameObject.Find("DeadPlayer(Clone)");
        Assert.NotNull(dead);
        // The canvas renders through the camera inside the spawned dead-player clone.
        Assert.Same(dead.GetComponentInChildren<Camera>(), canvas.worldCamera);
        Assert.Equal("+0%", hpLabel.text);
        Assert.Equal(0f, bar.fillAmount);
    }
}
