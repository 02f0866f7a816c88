using UnityEngine;

// script with quick referances to player and his components

public class PlayerManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other scripts may read it in Start but not in their own Awake.
    /// </summary>
    public static PlayerManager instance;

    // stuff for cutscene
    public GameObject fadeIn;
    public GameObject fadeInText;
    public bool enableFadeInText;
    public bool isCutscene;
    public bool enableFadeIn = true;

    // debug
    public bool debug;
    /// <summary>
    /// Static copy of the inspector debug toggle for scripts without a reference.
    /// </summary>
    public static bool debugging;

    // player object
    public GameObject player;

    // text thing
    public textDisplay textDisplayScript;

    // movement script
    public controllerMovement controllerScript;

    // mouse look
    public mouseLook mouseLookScript;

    /// <summary>
    /// Static, so any script can block weapons during interaction; reset to false each scene in
    /// Awake.
    /// </summary>
    public static bool isInteracting;

    // chacontroller compnenet
    public CharacterController controllerComponent;

    // extra stuff for dev
    public bool interacting;

    // item switching script
    public itemSwitching itemSwitchingScript;

    // parents
    public Transform equippedItemHolder;
    public Transform unequippedItemHolder;

    // objective script
    public objective objectiveScript;

    // npc count doctors
    public npcCount npcCountScript;

    public audioManager audioManagerScript;

    // enemy count
    public enemyCount enemyCountScript;

    // items
    [Header("Items")]
    public Transform knifePlayer;
    public Transform pistolPlayer;

    void Awake()
    {
        // sets debug order
        debugging = debug;

        instance = this;

        // player starts not interacting
        isInteracting = false;
    }

    void Start()
    {
        // enables fadein for actual game without admin!!!
        if (enableFadeIn)
        {
            fadeIn.SetActive(true);
        }

        // enable for tutorial
        if (enableFadeInText == true)
        {
            fadeInText.SetActive(true);
        }

        // disable cursor for cutscenes
        if (isCutscene == true)
        {
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
        }

    }

    void Update()
    {
        // Mirrors the static flag into a field that shows in the inspector.
        interacting = isInteracting;
    }
}
