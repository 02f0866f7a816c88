/*
 * Unless the game is paused, casts a ray 2.5 units along this object's forward direction each
 * frame, filtered by Mask, and reacts to what it hits by tag. It shows a prompt and, on the E key,
 * starts dialogue, pats a dog, takes shotgun ammo, eats a health pickup or reads a note. Both
 * prompts are hidden at the start of each hit frame and whenever the ray misses, so only the
 * current target's text remains. Shared state lives in statics of other classes, such as
 * PlayerManager.isInteracting, hpText.hpValue and shotgunScript.AmmoCount, which this code reads
 * and writes directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class interactRaycast : MonoBehaviour
{
    public LayerMask Mask;
    public GameObject interactTextObj;
    public GameObject secondaryTextObj;
    public TextMeshProUGUI interactText;
    public TextMeshProUGUI secondaryText;

    public AudioSource negativeSFX;

    public AudioSource pickUpSFX;
    public AudioSource positiveSFX;
    public AudioSource keyPickUpSFX;
    public AudioSource doorUnlockSFX;
    public AudioSource doorLockSFX;
    public float audioFadeSpeed = 1f;
    public float maxInventory = 4f;
    public AudioSource vehicleStartSfx;

    public float fadeOutlength = 0.5f;

    public GameObject keyUI;
    public GameObject fadeOut;

    public float unequipTime = 0.4f;

    public npcFollow npcFollowScript;

    private Transform knifePlayer;
    private Transform pistolPlayer;
    private textDisplay textDisplayScript;
    private itemSwitching itemSwitchingScript;
    private objective objectiveScript;
    private npcCount npcCountScript;
    private float currentBreakTime;
    private float maxBreakTime;
    public bool doingTask;
    public int buildIndex;
    /// <summary>
    /// Static, so every instance shares it and it survives scene loads; Start clears it for each
    /// new level.
    /// </summary>
    public static bool endedLevel;
    private Coroutine deactivateCoroutine;

    // Start is called before the first frame update
    void Start()
    {
        // Hides the secondary text one second after start and keeps the coroutine handle in
        // deactivateCoroutine.
        deactivateCoroutine = StartCoroutine(deactivateText());
        textDisplayScript = PlayerManager.instance.textDisplayScript;
        itemSwitchingScript = PlayerManager.instance.itemSwitchingScript;
        objectiveScript = PlayerManager.instance.objectiveScript;
        npcCountScript = PlayerManager.instance.npcCountScript;
        pistolPlayer = PlayerManager.instance.pistolPlayer;
        knifePlayer = PlayerManager.instance.knifePlayer;
        Scene scene = SceneManager.GetActiveScene();
        buildIndex = scene.buildIndex;
        endedLevel = false;
    }

    // Update is called once per frame
    void Update()
    {
        // While paused, neither the ray nor the prompts update, so any prompt on screen stays as
        // it is.
        if (Pause.isPaused)
        {
            return;
        }
        RaycastHit hit;

        // ================= Hit Raycasts =====================
        if (Physics.Raycast(transform.position, transform.forward, out hit, 2.5f, Mask))
        {
            // ================= All Objects bascially turn off the text that the below ones turn on =====================
            if (!hit.collider.CompareTag("Pickup") || !hit.collider.CompareTag("hpPickUp"))
            {
                interactTextObj.SetActive(false);
                secondaryTextObj.SetActive(false);
            }

            // ================= Among The Living Interactions ====================
            if (hit.collider.CompareTag("dialogueObj") && hit.collider.GetComponent<Dialogue>().canTalk)
            {
                // While any interaction is running the prompt is hidden; otherwise it shows the
                // Dialogue's own interactName.
                if(!PlayerManager.isInteracting)
                {
                    interactTextObj.SetActive(true);
                    interactText.text = hit.collider.GetComponent<Dialogue>().interactName;
                    interactText.color = Color.white;
                } else
                {
                    interactTextObj.SetActive(false);
                }
                

                // Setting isInteracting right after the dialogue starts stops later presses from
                // starting it again and hides the prompt. It also silences footsteps, which check
                // the same flag.
                if (Input.GetKeyDown(KeyCode.E) && !PlayerManager.isInteracting && Dialogue.canStartDialoge)
                {
                    hit.collider.GetComponent<Dialogue>().startDialogue();
                    PlayerManager.isInteracting = true;
                }
            }

            if (hit.collider.CompareTag("Dog"))
            {
                dogController dogScript = hit.collider.GetComponent<dogController>();
                // Both dogController flags must be true; otherwise the prompt is hidden and E does
                // nothing.
                if (dogScript.isIdle && dogScript.canPat)
                {
                    interactTextObj.SetActive(true);
                    interactText.color = Color.white;
                    interactText.text = "DOG";
                    if (Input.GetKeyDown(KeyCode.E))
                    {
                        dogScript.pat();
                    }
                }
                else
                {
                    interactTextObj.SetActive(false);
                }
            }

            if (hit.collider.CompareTag("needWeaponBlock"))
            {
                // The hint is cleared by the next frame's hide step or when the ray misses.
                secondaryTextObj.SetActive(true);
                secondaryText.color = Color.white;
                secondaryText.text = "I SHOULD LOOK AROUND SOME MORE";
            }

            

            if (hit.collider.CompareTag("shotgunAmmo"))
            {
                interactTextObj.SetActive(true);
                interactText.color = Color.white;
                // Singular text for a value of 1 or less, plural above 1.
                if (hit.collider.gameObject.GetComponent<ammoPickUp>().ammoValue > 1)
                {
                    interactText.text = "SHOTGUN SHELLS";
                }
                else
                {
                    interactText.text = "SHOTGUN SHELL";
                }
                if (Input.GetKeyDown(KeyCode.E))
                {
                        pickUpSFX.Play();
                        // The pickup's ammoValue is added to the static shotgunScript.AmmoCount
                        // and shown as text before the pickup object is destroyed.
                        shotgunScript.AmmoCount += hit.collider.gameObject.GetComponent<ammoPickUp>().ammoValue;
                        textDisplayScript.displayAmmoPickupText(hit.collider.gameObject.GetComponent<ammoPickUp>().ammoValue);
                        Destroy(hit.collider.gameObject);
                }
            }

            if (hit.collider.CompareTag("hpPickUp"))
            {
                interactTextObj.SetActive(true);
                interactText.color = Color.white;
                interactText.text = "BEANS";
                // Red text shows that health is already full and the pickup can't be used.
                if(hpText.hpValue < 100f)
                {
                    interactText.color = Color.white;
                } else
                {
                    interactText.color = Color.red;
                }
                if (Input.GetKeyDown(KeyCode.E))
                {
                    if (hpText.hpValue < 100f)
                    {
                        // If the whole value fits under 100 it is added in full; otherwise health
                        // is set to 100 and only the part that fits is reported. Example with a 25
                        // pickup: at 60 health, 60 < 75, so health becomes 85; at 80, the else
                        // branch reports 20 and sets 100.
                        if (hpText.hpValue < (100f - hit.collider.GetComponent<hpPickUp>().hpValue))
                        {
                            hpText.hpValue += hit.collider.GetComponent<hpPickUp>().hpValue;
                            textDisplayScript.displayHpPickupText(hit.collider.GetComponent<hpPickUp>().hpValue);
                            pickUpSFX.Play();
                            Destroy(hit.collider.gameObject);
                        }
                        else
                        {
                            // Pass message to add available hp space
                            textDisplayScript.displayHpPickupText(100f - hpText.hpValue);
                            hpText.hpValue = 100f;
                            pickUpSFX.Play();
                            Destroy(hit.collider.gameObject);

                        }
                    }
                    else
                    {
                        // Pass message that hp is already max
                        textDisplayScript.displayMaxedHPText();
                        // The pickup is left in place when health is full.
                        negativeSFX.Play();
                    }
                }

            }

            if (hit.collider.CompareTag("note"))
            {
                interactTextObj.SetActive(true);
                interactText.color = Color.white;
                interactText.text = "READ LETTER";
                // note.canRead is a static gate shared by all notes, so no letter opens while it
                // is false.
                if (Input.GetKeyDown(KeyCode.E) && note.canRead)
                {
                    hit.collider.GetComponent<note>().readNote();
                }
            }


        }
        else
        {
            // When the ray hits nothing, both prompts are hidden.
            interactTextObj.SetActive(false);
            secondaryTextObj.SetActive(false);
        }

    }

    private IEnumerator deactivateText()
    {
        // Runs once, one second after Start.
        yield return new WaitForSeconds(1f);
        secondaryTextObj.SetActive(false);
    }

    private IEnumerator waitToNextScene()
    {
        // These static flags stop melee and pistol firing and mark the player as interacting,
        // which also stops dialogue from starting. After the fade delay the vehicle sound plays,
        // and after a fixed 7.759 s the next scene in build order loads.
        endedLevel = true;
        MeleeScript.canShoot = false;
        PistolScript.canShoot = false;
        PlayerManager.isInteracting = true;
        fadeOut.SetActive(true);
        yield return new WaitForSeconds(fadeOutlength);
        vehicleStartSfx.Play();
        yield return new WaitForSeconds(7.759f);
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
}
