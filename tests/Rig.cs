/*
 * Builds a standing player rig on a 200 by 200 floor and wires the movement, crouch, footstep,
 * look and manager components to each other and to marker transforms under the player.
 */
using UnityEngine;
using static Scene;

/// <summary>The player as a level has it: controller, crouch, footsteps, camera with look and zoom, on a floor.</summary>
class Rig
{
    /// <summary>
    /// Layer 8 holds the player and camera; groundMask 1 covers only layer 0, where the floor lies,
    /// so ground checks skip the player.
    /// </summary>
    public const int PlayerLayer = 8;
    public GameObject player, head, cam, weaponBob, groundCheck;
    public PlayerManager manager;
    public controllerMovement move;
    public crouch crouchScript;
    public mouseLook look;
    public footsteps steps;
    public AudioSource stepSound;
    public CharacterController controller;

    public static BoxCollider Box(string name, Vector3 at, Vector3 size, string tag = null, bool trigger = false)
        => Go(name, position: at, tag: tag).Add<BoxCollider>(b => { b.size = size; b.isTrigger = trigger; });

    /// <summary>
    /// A centre at -0.5 and a height of 1 put the floor's top at y 0.
    /// </summary>
    public static void Floor() => Box("Floor", new Vector3(0, -0.5f, 0), new Vector3(200, 1, 200));

    /// <summary>Builds the floor and the player standing on it at (x, 0.9, z).</summary>
    public Rig(float x = 0, float z = 0)
    {
        Floor();
        // At y 0.9, a controller 1.8 high has its bottom resting on the floor top.
        player = Go("Player", position: new Vector3(x, 0.9f, z), tag: "Player");
        player.layer = PlayerLayer;
        controller = player.Add<CharacterController>(c => { c.height = 1.8f; c.radius = 0.4f; });
        // GroundCheck and GroundNormal sit at the feet and GroundCrouched sits 0.25 below the
        // centre; crouch is given all three.
        groundCheck = Go("GroundCheck", player.transform, new Vector3(0, -0.9f, 0));
        var normal = Go("GroundNormal", player.transform, new Vector3(0, -0.9f, 0));
        var crouched = Go("GroundCrouched", player.transform, new Vector3(0, -0.25f, 0));
        // 0.7 above a centre at 0.9 puts the camera at y 1.6, the height the tests aim along.
        head = Go("HeadBob", player.transform, new Vector3(0, 0.7f, 0));
        cam = Go("Camera", head.transform, tag: "MainCamera");
        cam.layer = PlayerLayer;
        weaponBob = Go("WeaponBob", cam.transform);
        cam.Add<Camera>(c => c.fieldOfView = 65);
        look = cam.Add<mouseLook>(l => l.playerBody = player.transform);
        move = player.Add<controllerMovement>(m =>
        {
            m.characterController = controller; m.groundCheck = groundCheck.transform; m.groundMask = 1;
            m.acceleration = 60; m.deceleration = 60;
            m.headBobHolder = head.transform; m.weaponBobHolder = weaponBob.transform;
        });
        crouchScript = player.Add<crouch>(c =>
        {
            c.Anim = player.AddComponent<Animator>(); c.groundCheckObj = groundCheck.transform;
            c.groundCheckNormal = normal.transform; c.groundCheckCrouched = crouched.transform;
        });
        stepSound = player.Sound(0.1f);
        steps = player.Add<footsteps>(f =>
        {
            f.audioSource = stepSound; f.controller = move; f.charController = controller;
            f.clips = new[] { AudioClip.Create("step1", 0.1f), AudioClip.Create("step2", 0.1f) };
            f.runningClips = new[] { AudioClip.Create("run1", 0.1f) };
        });
        // Created last, after move and look exist, so the manager can be given both.
        manager = Manager(player, m => { m.controllerScript = move; m.mouseLookScript = look; m.controllerComponent = controller; });
    }
}
