// The start: does the engine's and the scene files' part. It registers the game's three scenes,
// built in code from the real scripts with their fields wired as a scene file would, runs frames
// at 60 per second and takes one action a line from standard input (see README.md).
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    const int PlayerLayer = 8;
    /// <summary>
    /// Every text made by Text in the current scene; after each action Main prints the ones that
    /// are showing, so NewScene clears the list before a new scene is built.
    /// </summary>
    static readonly List<TextMeshProUGUI> texts = new List<TextMeshProUGUI>();
    /// <summary>
    /// Maps each button's text object to the method a "click" line runs, so buttons are pressed by
    /// calling the script method directly rather than through UI events.
    /// </summary>
    static readonly Dictionary<GameObject, Action> buttons = new Dictionary<GameObject, Action>();

    /// <summary>
    /// Makes one object and places it; x, y and z are local to the parent when one is given, and
    /// active false leaves the object inactive from the start.
    /// </summary>
    static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, string tag = null, bool active = true)
    {
        var g = new GameObject(name);
        // Parenting comes before the position is set, and false keeps local values, so the
        // localPosition below is measured from the parent.
        if (parent != null) g.transform.SetParent(parent, false);
        g.transform.localPosition = new Vector3(x, y, z);
        if (tag != null) g.tag = tag;
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Registers the text for output; with active false it is left out of the printed line until a
    /// script turns its object on.
    /// </summary>
    static TextMeshProUGUI Text(string name, Transform parent, string text = "", bool active = true)
    {
        var t = Go(name, parent, active: active).AddComponent<TextMeshProUGUI>();
        t.text = text;
        texts.Add(t);
        return t;
    }

    static AudioSource Sound(GameObject g, float length = 0.5f)
    {
        var a = g.AddComponent<AudioSource>();
        a.clip = AudioClip.Create(g.name, length);
        return a;
    }

    static BoxCollider Box(GameObject g, float sx, float sy, float sz, bool trigger = false)
    {
        var b = g.AddComponent<BoxCollider>();
        b.size = new Vector3(sx, sy, sz);
        b.isTrigger = trigger;
        return b;
    }

    /// <summary>
    /// The shown text is the name in capitals, so "Play" prints as PLAY, but a click must give the
    /// object name as written, because Act compares names case-sensitively.
    /// </summary>
    static void Button(string name, Transform parent, Action onClick) => buttons[Text(name, parent, name.ToUpper()).gameObject] = onClick;

    /// <summary>
    /// Called first by every scene builder; the engine destroys the old scene's objects, and these
    /// lists only drop references to them so stale texts and buttons are not printed or clicked.
    /// </summary>
    static void NewScene()
    {
        texts.Clear();
        buttons.Clear();
    }

    /// <summary>
    /// Build index 0, the scene Main loads first; it holds only the music, the fade objects and the
    /// Play and Quit buttons.
    /// </summary>
    static void MainMenuScene()
    {
        NewScene();
        var canvas = Go("Canvas").transform;
        var menuObj = Go("Menu");
        var music = Sound(menuObj, 120);
        menuObj.AddComponent<audioManager>();
        var musicScript = menuObj.AddComponent<mainMenuMusic>();
        musicScript.ambiance = music;
        musicScript.ambianceVolume = 0.5f;
        musicScript.fadeIn = Go("FadeIn", canvas, active: false);
        var menu = menuObj.AddComponent<MainMenu>();
        menu.fade = Go("Fade", canvas, active: false);
        menu.musicScript = musicScript;
        Button("Play", canvas, menu.StartGame);
        Button("Quit", canvas, menu.Quit);
    }

    /// <summary>
    /// Build index 1. Fields are set right after each AddComponent, which works because
    /// Engine.Build runs Awake and OnEnable only once the whole scene exists, so scripts see their
    /// references when they wake.
    /// </summary>
    static void Level1Scene()
    {
        NewScene();
        // The floor is 100 by 1 by 100 centred at y -0.5, so its top face lies at y 0.
        Box(Go("Floor", y: -0.5f), 100, 1, 100);
        var canvasObj = Go("Canvas");
        var canvas = canvasObj.transform;
        var hud = Go("HUD", canvas);

        // The player
        var player = Go("Player", y: 0.9f, tag: "Player");
        player.layer = PlayerLayer;
        var controller = player.AddComponent<CharacterController>();
        controller.height = 1.8f;
        controller.radius = 0.4f;
        // At local -0.9 the ground check sits at world y 0, on the floor's top face.
        var groundCheck = Go("GroundCheck", player.transform, y: -0.9f);
        var head = Go("HeadBob", player.transform, y: 0.7f);
        // The camera hangs under the head bob object, so bobbing moves the view; its world height
        // is 0.9 + 0.7 = 1.6.
        var cam = Go("Camera", head.transform, tag: "MainCamera");
        cam.layer = PlayerLayer;
        cam.AddComponent<Camera>().fieldOfView = 65;
        var weaponBob = Go("WeaponBob", cam.transform);
        var move = player.AddComponent<controllerMovement>();
        move.characterController = controller;
        move.groundCheck = groundCheck.transform;
        // Mask 1 selects layer 0 alone; Go never sets a layer, so the floor keeps its default
        // layer while the player is on layer 8.
        move.groundMask = 1;
        move.gravity = -25;
        move.acceleration = 10;
        move.deceleration = 10;
        move.headBobHolder = head.transform;
        move.weaponBobHolder = weaponBob.transform;
        var crouchScript = player.AddComponent<crouch>();
        // This one Animator on the player is shared: the shotgun and playerHealth fetch it again
        // with GetComponent for their shake.
        crouchScript.Anim = player.AddComponent<Animator>();
        crouchScript.groundCheckObj = groundCheck.transform;
        // The crouch script is given two ground check heights, -0.9 standing and -0.25 crouched,
        // beside the check object itself.
        crouchScript.groundCheckNormal = Go("GroundNormal", player.transform, y: -0.9f).transform;
        crouchScript.groundCheckCrouched = Go("GroundCrouched", player.transform, y: -0.25f).transform;
        var steps = player.AddComponent<footsteps>();
        steps.audioSource = Sound(player, 0.2f);
        steps.controller = move;
        steps.charController = controller;
        steps.clips = new[] { AudioClip.Create("step1", 0.2f), AudioClip.Create("step2", 0.2f) };
        steps.runningClips = new[] { AudioClip.Create("run", 0.2f) };
        var look = cam.AddComponent<mouseLook>();
        look.playerBody = player.transform;
        cam.AddComponent<camerazoom>();
        var torch = cam.AddComponent<toggleflashlight>();
        // The torch light starts inactive.
        torch.torchlight = Go("Torch", cam.transform, active: false);
        torch.torchSfx = Sound(cam);

        // The held shotgun
        var gun = Go("Shotgun", weaponBob.transform);
        gun.AddComponent<Animator>();
        var shotgun = gun.AddComponent<shotgunScript>();
        shotgun.isFirstLevel = true;
        shotgun.shakeAnim = player.GetComponent<Animator>();
        shotgun.ShootSFX = Sound(gun);
        shotgun.reloadSFX = Sound(gun);
        shotgun.muzzleFlash = Go("MuzzleFlash", gun.transform, active: false);
        shotgun.mainCam = cam.GetComponent<Camera>();
        // Mask 1 selects layer 0 only; a blood mask of 0 selects no layer at all.
        shotgun.gunMask = 1;
        shotgun.bloodMask = 0;
        // A prefab is kept out of the scene; adding followObject to it means every copy the
        // shotgun spawns carries that script.
        shotgun.bloodEffect = Engine.Prefab("Blood");
        shotgun.bloodEffect.AddComponent<followObject>();
        shotgun.bloodEffectCorpse = Engine.Prefab("CorpseBlood");
        shotgun.sparkhit = Engine.Prefab("Sparks");
        shotgun.BulletHole = Engine.Prefab("BulletHole");

        // The HUD
        var hp = Text("Hp", hud.transform);
        hp.gameObject.AddComponent<hpText>().isFirstLevel = true;
        Go("HpBar", hud.transform).AddComponent<Image>().gameObject.AddComponent<healthBar>();
        Text("Ammo", hud.transform).gameObject.AddComponent<ammoCount>();
        var staminaObj = Go("Stamina", hud.transform);
        Go("StaminaBar", staminaObj.transform).AddComponent<Image>().gameObject.AddComponent<staminaBar>();
        // The toggle is given the Stamina parent, not the bar under it, so the bar is shown and
        // hidden through its parent.
        Go("StaminaToggle", hud.transform).AddComponent<toggleStamina>().staminaBarObj = staminaObj;
        Text("Timer", hud.transform).gameObject.AddComponent<Timer>();
        var crosshair = Go("Crosshair", canvas);
        // The pickup text starts hidden; textDisplay gets both the object and its text component,
        // and PlayerManager later gets the textDisplay itself.
        var pickupText = Text("PickupText", canvas, active: false);
        var display = Go("TextDisplay").AddComponent<textDisplay>();
        display.pickupTextObj = pickupText.gameObject;
        display.pickupText = pickupText;
        var prompt = Text("Prompt", canvas, active: false);
        var secondary = Text("Secondary", canvas, active: false);
        // The interact ray script sits on the camera, which is at eye height, and reuses the
        // hidden prompt texts made just above.
        var ray = cam.AddComponent<interactRaycast>();
        ray.Mask = 1;
        ray.interactTextObj = prompt.gameObject;
        ray.interactText = prompt;
        ray.secondaryTextObj = secondary.gameObject;
        ray.secondaryText = secondary;
        ray.negativeSFX = Sound(cam);
        ray.pickUpSFX = Sound(cam);

        // Health and death
        var deadPlayer = Engine.Prefab("DeadPlayer");
        // The dead player prefab carries its own camera; when it is copied, the engine points
        // cameraRef.cam at the copy's camera rather than the prefab's.
        deadPlayer.AddComponent<cameraRef>().cam = Go("DeadCamera", deadPlayer.transform).AddComponent<Camera>();
        var health = player.AddComponent<playerHealth>();
        health.shakeAnim = player.GetComponent<Animator>();
        health.deadPlayer = deadPlayer;
        health.animatedBloodUI = Go("BloodVignette", canvas, active: false);
        health.bloodUI = Go("Blood", canvas, active: false);
        health.deathScreen = Text("DeathScreen", canvas, "YOU DIED", active: false).gameObject;
        health.disableUI.Add(hud);
        // The Canvas component goes on the object that already parents the HUD and menus.
        health.canvas = canvasObj.AddComponent<Canvas>();
        health.source = Sound(player);
        health.clips = new[] { AudioClip.Create("hurt", 0.4f) };

        // The pause menu, with the sensitivity slider
        var pauseUI = Go("PauseUI", canvas, active: false);
        var pausePage = Go("PausePage", pauseUI.transform);
        var pause = Go("Pause").AddComponent<Pause>();
        pause.PauseUI = pauseUI;
        pause.pauseMainMenu = pausePage;
        pause.pauseControlsMenu = Go("Controls", pauseUI.transform, active: false);
        pause.hudUI = hud;
        pause.crosshair = crosshair;
        Text("PAUSED", pausePage.transform, "PAUSED");
        Button("Resume", pausePage.transform, pause.ResumeGame);
        Button("Restart", pausePage.transform, pause.restartmap);
        Button("MainMenu", pausePage.transform, pause.returnToMainMenu);
        Button("Quit", pausePage.transform, pause.quit);
        var slider = Go("Sensitivity", pausePage.transform).AddComponent<Slider>();
        slider.gameObject.AddComponent<changeMouseSensitivity>().slider = slider;
        // Empty at build, so it is not printed until something gives it text.
        Text("%sensitivityText", pausePage.transform);

        // In front of the player: a villager who talks, shells, beans and a note
        var villager = Go("Villager", x: -1.5f, y: 1.6f, z: 1.5f, tag: "dialogueObj");
        Box(villager, 0.6f, 0.6f, 0.6f);
        var dialogueBox = Go("DialogueBox", canvas, active: false);
        var talk = villager.AddComponent<Dialogue>();
        talk.interactName = "OLD MAN";
        talk.npcName = "OLD MAN";
        talk.playerName = "ME";
        talk.doesPlayerSpeak = true;
        talk.sentences = new[] { "They came at night.", "Who did?", "Shoot it before it finds you." };
        // One flag for each sentence by index, so the second line, "Who did?", is the player's;
        // both arrays must keep the same length.
        talk.playerSpeaks = new[] { false, true, false };
        talk.textSpeed = 0.03f;
        talk.textDisplay = Text("DialogueText", dialogueBox.transform);
        talk.textBox = dialogueBox;
        talk.nameDisplay = Text("DialogueName", canvas, active: false).gameObject;
        talk.hud = hud;
        var shells = Go("Shells", x: 1.5f, y: 1.6f, z: 1.5f, tag: "shotgunAmmo");
        Box(shells, 0.6f, 0.6f, 0.6f);
        shells.AddComponent<ammoPickUp>().ammoValue = 4;
        var beans = Go("Beans", x: 2f, y: 1.6f, z: 0, tag: "hpPickUp");
        Box(beans, 0.6f, 0.6f, 0.6f);
        beans.AddComponent<hpPickUp>().hpValue = 25;
        var letter = Go("Letter", x: -2f, y: 1.6f, z: 0, tag: "note");
        Box(letter, 0.6f, 0.6f, 0.6f);
        var noteObj = letter.AddComponent<note>();
        noteObj.noteUi = Go("NoteUi", canvas, active: false);
        Text("NoteText", noteObj.noteUi.transform, "IT HUNTS BY SOUND. STAY QUIET.");
        // The note and its UI reference each other: the note opens this UI, and noteUi holds the
        // note script.
        noteObj.noteUi.AddComponent<noteUi>().noteScript = noteObj;
        noteObj.hud = hud;
        noteObj.paperSFX = Sound(letter);
        noteObj.flareObj = Go("Flare", letter.transform);

        // One melee enemy, counted by the boss fight's enemy count
        var enemy = Go("Enemy", z: 15);
        // A 180 degree turn about y points its forward axis from +z to -z, toward the player at
        // the origin.
        enemy.transform.rotation = Quaternion.Euler(0, 180, 0);
        enemy.AddComponent<NavMeshAgent>().speed = 3;
        Sound(enemy);
        Go("Model", enemy.transform).AddComponent<Animator>();
        var eye = Go("Eye", enemy.transform, y: 1.6f);
        // The 1 by 2 by 1 box centred at local y 1 spans y 0 to 2, the enemy's full height.
        var body = Go("Body", enemy.transform, y: 1, tag: "EnemyColliderAlive");
        Box(body, 1, 2, 1);
        // One scream prefab and one eye point are given to both enemyHP and the melee controller.
        var scream = Engine.Prefab("Scream");
        scream.tag = "screamSoundTrigger";
        var enemyHealth = enemy.AddComponent<enemyHP>();
        enemyHealth.capsuleCollider = enemy.AddComponent<CapsuleCollider>();
        // The capsule collider starts disabled.
        enemyHealth.capsuleCollider.enabled = false;
        enemyHealth.Whispers = false;
        enemyHealth.crouchHitTrigger = Go("CrouchHitTrigger", enemy.transform);
        enemyHealth.screamTrigger = scream;
        enemyHealth.screamPoint = eye.transform;
        enemy.AddComponent<activeRagdoll>();
        var melee = enemy.AddComponent<EnemyControllerMelee>();
        melee.screamTrigger = scream;
        melee.screamPoint = eye.transform;
        melee.eyePoint = eye.transform;
        melee.fovMask = 1 | 1 << PlayerLayer;
        melee.attackSFX = Sound(enemy);
        melee.hitTrigger = Go("HitTrigger", enemy.transform);
        melee.hitTriggerCrouch = Go("HitTriggerCrouch", enemy.transform);
        melee.hitReactLength = 0.5f;
        var count = Go("EnemyCount").AddComponent<enemyCount>();
        // A count of 1 matches the single enemy placed above.
        count.count = 1;
        count.isBossFight = true;
        count.fadeOut = Go("FadeOut", canvas, active: false);

        // PlayerManager is given the player's movement, look, controller and text display scripts
        // plus the enemy count, and gets its own audioManager.
        var manager = Go("PlayerManager").AddComponent<PlayerManager>();
        manager.player = player;
        manager.fadeIn = Go("FadeIn", canvas, active: false);
        manager.textDisplayScript = display;
        manager.controllerScript = move;
        manager.mouseLookScript = look;
        manager.controllerComponent = controller;
        manager.audioManagerScript = manager.gameObject.AddComponent<audioManager>();
        manager.enemyCountScript = count;
    }

    /// <summary>
    /// Build index 2: a text and the end cutscene, with a 1 second wait before the shake and a 3
    /// second length.
    /// </summary>
    static void EndScene()
    {
        NewScene();
        Text("TheEnd", Go("Canvas").transform, "THE END");
        var end = Go("Credits").AddComponent<endCutscene>();
        end.shakeAnim = end.gameObject.AddComponent<Animator>();
        end.waitToScreenShake = 1;
        end.cutSceneLength = 3;
    }

    /// <summary>
    /// Each frame advances 1/60 second; the loop stops early once Engine.quit is set, for example
    /// by a Quit button.
    /// </summary>
    static void Frames(int n)
    {
        for (int i = 0; i < n && !Engine.quit; i++) Engine.Step(1f / 60);
    }

    /// <summary>
    /// The first word picks the action. Count reads an optional number at the given index,
    /// defaulting to 1; a word that is not a number throws FormatException, which Main reports.
    /// </summary>
    static void Act(string[] words)
    {
        int Count(int at) => words.Length > at ? int.Parse(words[at]) : 1;
        switch (words[0])
        {
            case "click":
                // Skips null entries and objects inactive in the hierarchy, so hidden menus cannot
                // be clicked; if two buttons share a name, the first one registered wins.
                var button = buttons.Keys.FirstOrDefault(b => b != null && b.name == words[1] && b.activeInHierarchy);
                if (button == null) Console.WriteLine("no button " + words[1]);
                else buttons[button]();
                // One frame runs after the click so scripts react to it before the output is
                // printed.
                Frames(1);
                break;
            case "mouse":
                // "mouse dx dy n" repeats the same movement for n frames; Engine.Mouse lasts for
                // one frame only, so it is set again on each pass.
                for (int i = 0; i < Count(3); i++)
                {
                    Engine.Mouse(float.Parse(words[1]), float.Parse(words[2]));
                    Frames(1);
                }
                break;
            case "scroll":
                Engine.Mouse(0, 0, float.Parse(words[1]));
                Frames(1);
                break;
            case "wait":
                Frames(Count(1));
                break;
            default:
                // Key names with an optional trailing count: "w leftshift 30" holds W and
                // LeftShift for 30 frames. A line that is only a number holds nothing and just
                // runs that many frames.
                bool counted = int.TryParse(words[words.Length - 1], out int n);
                // Names are parsed as KeyCode ignoring case; an unknown name throws
                // ArgumentException, which Main reports as "cannot do".
                Engine.Hold(words.Take(counted ? words.Length - 1 : words.Length).Select(w => Enum.Parse<KeyCode>(w, true)).ToArray());
                Frames(counted ? n : 1);
                // Releasing every key keeps it from being held into the next action; scripts see
                // the release on the next frame that runs.
                Engine.Hold();
                break;
        }
    }

    static void Main()
    {
        Engine.Reset();
        Engine.AddScene("MainMenu", MainMenuScene);
        Engine.AddScene("Level1", Level1Scene);
        Engine.AddScene("End", EndScene);
        // Builds the main menu at once; the single frame that follows runs every script's Start
        // before the first input line.
        Engine.Load(0);
        Frames(1);
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # are skipped.
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            try { Act(words); }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException) { Console.WriteLine("cannot do: " + line); continue; }
            // Lists the texts that exist, are enabled, are active in the hierarchy and are not
            // empty, in the order they were made.
            var shown = texts.Where(t => t != null && t.enabled && t.gameObject.activeInHierarchy && t.text != "").Select(t => t.text);
            // Echoes the line, then prints the active scene's name in brackets and the shown texts
            // joined by " | ".
            Console.WriteLine($"> {line}\n[{SceneManager.GetActiveScene().name}] " + string.Join(" | ", shown));
        }
    }
}
