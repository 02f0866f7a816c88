using UnityEngine;
using Xunit;
using static Scene;

public class NoteTests
{
    [Fact]
    public void ReadingHidesTheHudAndEClosesAfterAMoment()
    {
        note letter = null; GameObject ui = null, hud = null, flare = null, pickFlare = null, after = null; BoxCollider pick = null;
        Start(() =>
        {
            Manager(Go("Player"));
            hud = Go("HUD"); ui = Go("NoteUi", active: false); flare = Go("Flare"); pickFlare = Go("PickFlare", active: false); after = Go("After", active: false);
            pick = Go("Pickup").Add<BoxCollider>(b => b.enabled = false);
            letter = Go("Letter").Add<note>(n =>
            {
                n.noteUi = ui; n.hud = hud; n.paperSFX = n.gameObject.Sound(); n.flareObj = flare; n.activateOnExit = true; n.activateObj = after;
                n.activatePickUpBool = true; n.pickUpCollider = pick; n.pickUpFlareObj = pickFlare;
            });
            ui.Add<noteUi>(u => u.noteScript = letter);
        });
        Engine.Step();
        Engine.Hold(KeyCode.E);
        Engine.Step();
        letter.readNote();
        Engine.Step();
        Assert.True(ui.activeSelf && !hud.activeSelf && PlayerManager.isInteracting);
        Engine.Hold();
        Engine.Step();
        Press(KeyCode.E);
        Assert.True(ui.activeSelf);
        Engine.Run(0.1f);
        Press(KeyCode.E);
        Assert.False(ui.activeSelf);
        Assert.True(hud.activeSelf && after.activeSelf && pick.enabled && pickFlare.activeSelf && !flare.activeSelf);
        Assert.True(PlayerManager.isInteracting);
        Assert.False(note.canRead);
        Engine.Run(0.15f);
        Assert.False(PlayerManager.isInteracting);
        Assert.True(note.canRead);
        Assert.Equal(2, letter.paperSFX.plays);

        pick.enabled = false;
        letter.readNote();
        Engine.Run(0.2f);
        Press(KeyCode.E);
        Assert.False(ui.activeSelf);
        Assert.False(pick.enabled);
    }
}
