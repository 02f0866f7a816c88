/*
 * Runs a typed-out conversation. startDialogue shows the box and speaker name and starts a
 * coroutine that appends one character at a time. Update advances with Fire1 or E once the current
 * line is fully typed, and NextSentence either types the next line or closes the conversation.
 * Closing applies this instance's options for hiding the box, releasing the player, enabling an
 * object, fading audio or granting the shotgun. State shared with other code goes through
 * PlayerManager.isInteracting, the static canStartDialoge and shotgunScript.canShoot, which stays
 * off from startDialogue until the closing button is released.
 */
using System.Collections;
using TMPro;
using UnityEngine;
public class Dialogue : MonoBehaviour
{
    #region normal variables
    public TextMeshProUGUI textDisplay;
    public GameObject textBox;
    public string interactName;

    public string npcName;
    public string playerName;
    public GameObject nameDisplay;
    private TextMeshProUGUI nameTextDisplay;

    public string[] sentences;
    /// <summary>
    /// Position in sentences of the line being typed; it is reset to 0 when the conversation ends,
    /// so the next startDialogue begins at the first line.
    /// </summary>
    private int index;
    public float textSpeed;

    public GameObject hud; //----------------sets the hud to disable even tho the player isnt moving since its in a game scene

    //-------------- sets what/who is talking
    public bool doesPlayerSpeak; //----------- sets the character names based on Who will speak
    public bool[] playerSpeaks; //------------ Specific to player or not MUST Match the length of the Sentences[]

    /////
    public bool waitToMove;
    public bool canTalk = true;
    public float waitLength = 5f;
    /////
    private bool waitToShoot;
    /////
    public bool canTalkAfter = true;

    /// <summary>
    /// Static, so it is shared by every Dialogue; Awake sets it true, and the end of a conversation
    /// clears it only until the end of that frame.
    /// </summary>
    public static bool canStartDialoge = true;
    /////
    // CUTSCENES ////////////
    public bool isCutscene;
    public bool enableOnFinish;
    public float waitToFinishLength = 1f;
    public GameObject enableObj;
    public bool dontHideOnEnd; //check to allow the textbox to remain on the screen after 
    ////////////////////////
    // SHOTGUN PICKUP ///////
    [Header("Shotgun Pickup")]
    public bool isShotgunPickUp;
    public GameObject playerShotgunObj;
    public AudioSource pickUpSnd;
    public GameObject needWeaponBlock;
    public GameObject enemyTrigger;
    public controllerMovement controllerScript;
    ////////////////////////
    // FADE AUDIO //////////
    [Header("Fade Audio")]
    public bool fadeAudio;
    private audioManager audioManagerScript;
    public AudioSource fadeSource;
    public float vol;
    public float fadeLenght;
    public float waitTime;
    #endregion

    void Awake()
    {
        nameTextDisplay = nameDisplay.GetComponent<TextMeshProUGUI>();
        canStartDialoge = true;
    }

    void Start()
    {
        audioManagerScript = PlayerManager.instance.audioManagerScript;
    }

    void Update()
    {
        bool pressed = Input.GetButtonDown("Fire1") || Input.GetKeyDown(KeyCode.E);
        // Advances only once the display holds the whole current line, so a press while letters
        // are still appearing is ignored rather than skipping ahead.
        if (pressed && textDisplay.text == sentences[index] && !Pause.isPaused)
        {
            NextSentence();
        }

        // waitToShoot is set when the conversation closes; shooting comes back on release of Fire1
        // or E, so the press that closed the dialogue doesn't also fire.
        if (waitToShoot)
        {
            //---------- lets the player shoot again once the button used to close the dialogue is released
            if (Input.GetButtonUp("Fire1") || Input.GetKeyUp(KeyCode.E))
            {
                shotgunScript.canShoot = true;
                waitToShoot = false;
            }
        }
    }

    public void startDialogue()
    {
        // Typing starts at the current index, which the end of NextSentence sets back to 0, on an
        // empty display, since a box left on screen by dontHideOnEnd still holds its last line.
        textDisplay.text = "";
        StartCoroutine("TypeSentence");
        textBox.SetActive(true);
        nameTextDisplay.text = npcName;
        nameDisplay.SetActive(true);
        hud.SetActive(false);
        shotgunScript.canShoot = false;
    }

    /// <summary>
    /// Appends one character per textSpeed seconds: a 20-character line at 0.05 takes about one
    /// second, and only then does the text match sentences[index] for Update.
    /// </summary>
    IEnumerator TypeSentence()
    {
        foreach (char letter in sentences[index].ToCharArray())
        {
            textDisplay.text += letter.ToString();
            yield return new WaitForSeconds(textSpeed);
        }
    }

    public void NextSentence()
    {
        if (index < sentences.Length - 1)
        {
            index++;
            textDisplay.text = "";
            StartCoroutine(TypeSentence());
            if (doesPlayerSpeak)
            {
                whoIsTalking(index);
            }
        }
        else
        {
            if (!dontHideOnEnd)
            {
                textDisplay.text = "";
                textBox.SetActive(false);
                nameDisplay.SetActive(false);
            }
            index = 0;
            // Cleared for the rest of this frame; waitToStartDialogueAgain sets it back after
            // WaitForEndOfFrame.
            canStartDialoge = false;
            StartCoroutine("waitToStartDialogueAgain");

            // The player is released at once only when none of waitToMove, isCutscene or
            // dontHideOnEnd is set; otherwise waitToMoveRoutine releases them after waitLength.
            if (!waitToMove && !isCutscene && !dontHideOnEnd)
            {
                PlayerManager.isInteracting = false;
                hud.SetActive(true);
            }
            else
            {
                StartCoroutine("waitToMoveRoutine");
            }

            if (enableOnFinish)
            {
                StartCoroutine("waitToenableOnFinish");
            }

            if (!canTalkAfter)
            {
                canTalk = false;
            }

            if (fadeAudio)
            {
                StartCoroutine(audioManagerScript.fade(fadeSource, fadeLenght, vol, waitTime));
            }

            waitToShoot = true;

            if (isShotgunPickUp)
            {
                playerShotgunObj.SetActive(true);
                pickUpSnd.Play();
                needWeaponBlock.SetActive(false);
                enemyTrigger.SetActive(true);
                PlayerManager.isInteracting = false;
                canStartDialoge = true;
                controllerScript.hasShotgun = true;
                // Destroying this object also stops the coroutines started above, so the flags
                // they would reset are set directly in this branch.
                Destroy(gameObject);
            }
        }
    }

    void whoIsTalking(int value)
    {
        // playerSpeaks needs an entry at every index passed here, from 1 to the last sentence.
        if (playerSpeaks[value])
        {
            nameTextDisplay.text = playerName;
        }
        else
        {
            nameTextDisplay.text = npcName;
        }
    }

    IEnumerator waitToenableOnFinish()
    {
        yield return new WaitForSeconds(waitToFinishLength);
        enableObj.SetActive(true);
    }

    IEnumerator waitToStartDialogueAgain()
    {
        yield return new WaitForEndOfFrame();
        canStartDialoge = true;
    }

    IEnumerator waitToMoveRoutine()
    {
        yield return new WaitForSeconds(waitLength);
        PlayerManager.isInteracting = false;
        // The HUD stays hidden after cutscenes and after boxes left on screen, while isInteracting
        // is cleared in every case.
        if (!isCutscene && !dontHideOnEnd)
        {
            hud.SetActive(true);
        }
    }
}
