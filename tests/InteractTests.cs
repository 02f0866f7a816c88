/*
 * Tests the interact raycast on the player's camera against a row of tagged boxes. Each box sits 2
 * in front of the camera at its own x, so moving the player along x chooses what is looked at. The
 * raycast fills a main or secondary prompt based on the target's tag. Pressing E passes control to
 * the target's component: the dog's pat, the villager's dialogue, the ammo and bean pickups, or
 * the letter. Pickup messages go through a textDisplay registered on the rig's manager.
 */
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using Xunit;
using static Scene;

public class InteractTests
{
    Rig rig;
    interactRaycast ray;
    TextMeshProUGUI prompt, secondary, pickup;
    AudioSource negative, pickUpSound;
    Dialogue villager;
    dogController dog;
    note letter;

    static TextMeshProUGUI Text(string name) => Go(name).Add<TextMeshProUGUI>();

    // Each thing to look at stands 2 in front of the camera of a player placed at x.
    static GameObject Thing(string name, float x, string tag, float distance = 2)
        => Rig.Box(name, new Vector3(x, 1.6f, distance), new Vector3(0.5f, 0.5f, 0.5f), tag).gameObject;

    void Build()
    {
        rig = new Rig(10);
        prompt = Text("Interact"); secondary = Text("Secondary"); pickup = Text("Pickup");
        var display = Go("TextDisplay").Add<textDisplay>(t => { t.pickupTextObj = pickup.gameObject; t.pickupText = pickup; });
        rig.manager.textDisplayScript = display;
        negative = Go("Negative").Sound(); pickUpSound = Go("PickUp").Sound();
        ray = rig.cam.Add<interactRaycast>(r =>
        {
            // Mask = 1 lets the ray hit layer 0 only.
            r.Mask = 1; r.interactTextObj = prompt.gameObject; r.secondaryTextObj = secondary.gameObject;
            r.interactText = prompt; r.secondaryText = secondary; r.negativeSFX = negative; r.pickUpSFX = pickUpSound;
        });
        var hud = Go("HUD");
        villager = Thing("Villager", 0, "dialogueObj").Add<Dialogue>(d =>
        {
            d.interactName = "VILLAGER"; d.textDisplay = Text("Line"); d.textBox = Go("Box", active: false);
            d.nameDisplay = Text("Name").gameObject; d.sentences = new[] { "Hi" }; d.textSpeed = 0.05f; d.hud = hud;
        });
        // The dog stands 1.2 ahead instead of 2, and it gets a NavMeshAgent here and a child
        // Animator on the next line.
        dog = Thing("Dog", 10, "Dog", 1.2f).Add<dogController>(g => { g.patSnd = g.gameObject.Sound(); g.patLength = 1; g.gameObject.Add<NavMeshAgent>(); });
        Go("DogModel", dog.transform).Add<Animator>();
        // The two ammo boxes differ only in value, so the singular text (1) and the plural text
        // (3) can both be checked.
        Thing("Shell", 20, "shotgunAmmo").Add<ammoPickUp>(a => a.ammoValue = 1);
        Thing("Shells", 30, "shotgunAmmo").Add<ammoPickUp>(a => a.ammoValue = 3);
        Thing("Beans", 40, "hpPickUp").Add<hpPickUp>(h => h.hpValue = 20);
        Thing("Beans2", 50, "hpPickUp").Add<hpPickUp>(h => h.hpValue = 20);
        letter = Thing("Letter", 60, "note").Add<note>(n => { n.noteUi = Go("NoteUi", active: false); n.hud = hud; n.paperSFX = n.gameObject.Sound(); });
        Thing("Block", 70, "needWeaponBlock");
    }

    /// <summary>
    /// Puts the player at x at standing height 0.9. It then steps twice so the raycast has seen the
    /// new target before anything is asserted.
    /// </summary>
    void LookFrom(float x)
    {
        rig.player.transform.position = new Vector3(x, 0.9f, 0);
        Engine.Step(); Engine.Step();
    }

    [Fact]
    public void PromptsFollowWhatIsLookedAtAndEActsOnIt()
    {
        Start(Build);
        Engine.Run(1.1f);
        LookFrom(10);
        Assert.Equal("DOG", prompt.text);
        Press(KeyCode.E);
        // After a pat, canPat is false and the prompt stays hidden.
        Assert.False(dog.canPat);
        Assert.Equal(1, dog.patSnd.plays);
        Assert.False(prompt.gameObject.activeSelf);

        LookFrom(0);
        Assert.True(prompt.gameObject.activeSelf);
        Assert.Equal("VILLAGER", prompt.text);
        Press(KeyCode.E);
        Assert.True(PlayerManager.isInteracting);
        Assert.True(villager.textBox.activeSelf);
        // isInteracting is static and stays set once dialogue opens, so the test clears it before
        // the next E press.
        PlayerManager.isInteracting = false;


        // AmmoCount is static; starting from 5 keeps the sums plain: 5 + 1 = 6, then 6 + 3 = 9.
        shotgunScript.AmmoCount = 5;
        LookFrom(20);
        Assert.Equal("SHOTGUN SHELL", prompt.text);
        Press(KeyCode.E);
        Assert.Equal(6, shotgunScript.AmmoCount);
        Assert.Equal("PICKED UP 1 SHOTGUN SHELL", pickup.text);
        Assert.Null(GameObject.Find("Shell"));
        LookFrom(30);
        Assert.Equal("SHOTGUN SHELLS", prompt.text);
        Press(KeyCode.E);
        Assert.Equal(9, shotgunScript.AmmoCount);
        Assert.Equal("PICKED UP 3 SHOTGUN SHELLS", pickup.text);

        // The needWeaponBlock box fills only the secondary line, with its refusal text.
        LookFrom(70);
        Assert.True(secondary.gameObject.activeSelf);
        Assert.Equal("I SHOULD LOOK AROUND SOME MORE", secondary.text);
        // Nothing stands in front of x = 100, so both prompts hide.
        LookFrom(100);
        Assert.False(prompt.gameObject.activeSelf || secondary.gameObject.activeSelf);

        LookFrom(60);
        Assert.Equal("READ LETTER", prompt.text);
        Press(KeyCode.E);
        Assert.True(letter.noteUi.activeSelf);
    }

    [Fact]
    public void BeansHealUpToAHundredAndRefuseAtFull()
    {
        Start(Build);
        Engine.Step();
        // From 70, the first tin adds its full 20 (90). The second has room for only 10 below 100,
        // so hp caps at 100 and the message says 10.
        hpText.hpValue = 70;
        LookFrom(40);
        // The prompt is white while healing is possible and turns red at full health.
        Assert.Equal(Color.white, prompt.color);
        Press(KeyCode.E);
        Assert.Equal(90f, hpText.hpValue);
        Assert.Equal("RESTORED 20 HEALTH", pickup.text);
        Assert.Null(GameObject.Find("Beans"));

        LookFrom(50);
        Press(KeyCode.E);
        Assert.Equal(100f, hpText.hpValue);
        Assert.Equal("RESTORED 10 HEALTH", pickup.text);

        // A third tin is added once hp is already 100. The press is refused, the negative sound
        // plays once and the tin stays in the scene.
        Thing("Beans3", 80, "hpPickUp").Add<hpPickUp>(h => h.hpValue = 20);
        LookFrom(80);
        Assert.Equal(Color.red, prompt.color);
        Press(KeyCode.E);
        Assert.Equal("YOU ARE AT MAX HEALTH", pickup.text);
        Assert.Equal(1, negative.plays);
        Assert.NotNull(GameObject.Find("Beans3"));
        // The refusal message hides again within 2.1 s.
        Engine.Run(2.1f);
        Assert.False(pickup.gameObject.activeSelf);
    }
}
