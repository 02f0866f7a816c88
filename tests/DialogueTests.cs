/*
 * Checks how Dialogue types, advances, closes and handles a pickup, using one NPC with two lines
 * where the second is spoken by the player. Each test calls Build inside Start with an optional
 * callback that overrides fields after the defaults. It then calls Open, which steps once, starts
 * the dialogue and marks the player as interacting.
 */
using TMPro;
using UnityEngine;
using Xunit;
using static Scene;

public class DialogueTests
{
    Dialogue talk;
    TextMeshProUGUI line, name;
    GameObject hud, box;

    void Build(System.Action<Dialogue> set)
    {
        Manager(Go("Player"));
        line = Go("Line").Add<TextMeshProUGUI>();
        name = Go("Name").Add<TextMeshProUGUI>();
        hud = Go("HUD"); box = Go("Box", active: false);
        talk = Go("Villager").Add<Dialogue>(d =>
        {
            d.textDisplay = line; d.textBox = box; d.nameDisplay = name.gameObject; d.hud = hud;
            d.npcName = "OLD MAN"; d.playerName = "ME"; d.doesPlayerSpeak = true;
            d.sentences = new[] { "Hello", "Who?" }; d.playerSpeaks = new[] { false, true }; d.textSpeed = 0.1f;
            set?.Invoke(d);
        });
    }

    void Open()
    {
        Engine.Step();
        talk.startDialogue();
        PlayerManager.isInteracting = true;
    }

    [Fact]
    public void TypesLetterByLetterAndGoesOnOnlyFromAFullLine()
    {
        Start(() => Build(null));
        Open();
        Assert.True(box.activeSelf);
        Assert.False(hud.activeSelf);
        Assert.Equal("OLD MAN", name.text);
        // At 0.1 s a letter, 0.25 s shows three letters. Pressing E on a half-typed line does not
        // advance it, and typing carries on to the full word.
        Engine.Run(0.25f);
        Assert.Equal("Hel", line.text);
        Press(KeyCode.E);
        Engine.Run(0.3f);
        Assert.Equal("Hello", line.text);
        // E on a full line goes on to the next one. The name switches to the player's at once
        // because playerSpeaks[1] is true.
        Press(KeyCode.E);
        Assert.Equal("ME", name.text);
        Engine.Run(0.5f);
        Assert.Equal("Who?", line.text);
        // Holding the mouse on the last line closes the box, restores the HUD and ends the
        // interaction. Shooting stays off while the button is down and comes back one step after
        // release.
        Engine.Hold(KeyCode.Mouse0);
        Engine.Step();
        Assert.False(box.activeSelf);
        Assert.True(hud.activeSelf);
        Assert.False(PlayerManager.isInteracting);
        Assert.False(shotgunScript.canShoot);
        Engine.Hold();
        Engine.Step();
        Assert.True(shotgunScript.canShoot);
        Assert.True(talk.canTalk);
    }

    [Fact]
    public void ABoxLeftOnScreenStartsAgainOnTheFirstLine()
    {
        // dontHideOnEnd keeps the box up on the last line. A new startDialogue begins again from
        // the first line, not the last.
        Start(() => Build(d => { d.dontHideOnEnd = true; d.waitLength = 0.5f; }));
        Open();
        Engine.Run(0.6f);
        Press(KeyCode.E);
        Engine.Run(0.5f);
        Press(KeyCode.E);
        Assert.True(box.activeSelf);
        Assert.Equal("Who?", line.text);
        Engine.Run(0.6f);
        talk.startDialogue();
        Engine.Run(0.6f);
        Assert.Equal("Hello", line.text);
        Press(KeyCode.E);
        Assert.Equal("ME", name.text);
    }

    [Fact]
    public void WaitToMoveGivesControlBackLaterAndCanTalkAfterEndsTalk()
    {
        // waitToMove hides the box at once but keeps the player interacting until waitLength (1 s)
        // has passed. canTalkAfter false leaves the NPC unable to talk.
        Start(() => Build(d => { d.sentences = new[] { "Go" }; d.waitToMove = true; d.waitLength = 1; d.canTalkAfter = false; }));
        Open();
        Engine.Run(0.3f);
        Press(KeyCode.E);
        Assert.False(box.activeSelf);
        Assert.True(PlayerManager.isInteracting);
        Assert.False(talk.canTalk);
        Engine.Run(1);
        Assert.False(PlayerManager.isInteracting);
        Assert.True(hud.activeSelf);
    }

    [Fact]
    public void ShotgunPickupGivesTheShotgunAndRemovesItself()
    {
        GameObject gun = null, block = null, trigger = null; controllerMovement move = null;
        Start(() => Build(d =>
        {
            d.sentences = new[] { "Take it" }; d.isShotgunPickUp = true;
            d.playerShotgunObj = gun = Go("Shotgun", active: false); d.pickUpSnd = d.gameObject.Sound();
            d.needWeaponBlock = block = Go("Block"); d.enemyTrigger = trigger = Go("EnemyTrigger", active: false);
            d.controllerScript = move = Go("Mover", active: false).Add<controllerMovement>(m => m.hasShotgun = false);
        }));
        Open();
        Engine.Run(1);
        Press(KeyCode.E);
        // Ending a pickup dialogue shows the shotgun and the enemy trigger, hides the block, gives
        // the mover the shotgun and releases the player.
        Assert.True(gun.activeSelf && trigger.activeSelf && !block.activeSelf);
        Assert.True(move.hasShotgun);
        Assert.False(PlayerManager.isInteracting);
        // The == check passes once the Dialogue has removed itself after the pickup.
        Assert.True(talk == null);
    }
}
