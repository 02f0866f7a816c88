/*
 * Runs one letter through being opened and closed with E through the interact raycast and noteUi.
 * Opening shows the page, hides the HUD and sets PlayerManager.isInteracting. Closing reverses
 * that. Because activateOnExit and activatePickUpBool are set, closing also shows "After", enables
 * the pickup collider and swaps the flare for the pickup flare. isInteracting and the static
 * note.canRead stay blocked for a short time after the close.
 */
using TMPro;
using UnityEngine;
using Xunit;
using static Scene;

public class NoteTests
{
    [Fact]
    public void EOpensTheLetterInViewAndEClosesIt()
    {
        note letter = null; GameObject ui = null, hud = null, flare = null, pickFlare = null, after = null; BoxCollider pick = null;
        Start(() =>
        {
            // The player with its camera first, as a level has it, then the letter in view and its page.
            var rig = new Rig();
            var prompt = Go("Interact").Add<TextMeshProUGUI>();
            rig.cam.Add<interactRaycast>(r => { r.Mask = 1; r.interactTextObj = r.secondaryTextObj = prompt.gameObject; r.interactText = r.secondaryText = prompt; });
            hud = Go("HUD"); ui = Go("NoteUi", active: false); flare = Go("Flare"); pickFlare = Go("PickFlare", active: false); after = Go("After", active: false);
            pick = Go("Pickup", position: new Vector3(5, 0, 5)).Add<BoxCollider>(b => b.enabled = false);
            letter = Rig.Box("Letter", new Vector3(0, 1.6f, 2), new Vector3(0.5f, 0.5f, 0.5f), "note").gameObject.Add<note>(n =>
            {
                n.noteUi = ui; n.hud = hud; n.paperSFX = n.gameObject.Sound(); n.flareObj = flare; n.activateOnExit = true; n.activateObj = after;
                n.activatePickUpBool = true; n.pickUpCollider = pick; n.pickUpFlareObj = pickFlare;
            });
            ui.Add<noteUi>(u => u.noteScript = letter);
        });
        // Waiting 0.1 s lets the raycast find the letter before the first press.
        Engine.Run(0.1f);
        Press(KeyCode.E);
        Assert.True(ui.activeSelf && !hud.activeSelf && PlayerManager.isInteracting);
        Engine.Run(0.5f);
        Press(KeyCode.E);
        Assert.False(ui.activeSelf);
        Assert.True(hud.activeSelf && after.activeSelf && pick.enabled && pickFlare.activeSelf && !flare.activeSelf);
        // Right after the close, interaction is still locked and canRead is false.
        Assert.True(PlayerManager.isInteracting);
        Assert.False(note.canRead);
        Engine.Run(0.15f);
        // Both are released within 0.15 s of closing.
        Assert.False(PlayerManager.isInteracting);
        Assert.True(note.canRead);

        // Only the first close hides the flare and enables the pickup.
        pick.enabled = false;
        // With pick disabled again, a second open and close can show that the pickup stays off.
        Press(KeyCode.E);
        Assert.True(ui.activeSelf);
        Engine.Run(0.5f);
        Press(KeyCode.E);
        Assert.False(ui.activeSelf);
        Assert.False(pick.enabled);
    }
}
