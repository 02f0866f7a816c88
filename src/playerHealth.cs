/*
 * Tracks the player's health in the shared hpText.hpValue and lowers it from tagged enemy triggers
 * and from takeDamage calls, each with its own cooldown that counts down in Update. Every hit
 * fires a camera shake, plays a random clip from clips and shows a blood vignette that a coroutine
 * hides one second later. Update also watches for health at or below zero. It then spawns the dead
 * player object, shows the death screen, frees the cursor, hides the listed UI and deactivates
 * this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class playerHealth : MonoBehaviour {

    public Animator shakeAnim;
    public GameObject deadPlayer;
    public GameObject animatedBloodUI;
    public GameObject bloodUI;
    public GameObject deathScreen;
    public List<GameObject> disableUI = new List<GameObject>();
    public Canvas canvas;

    /// <summary>
    /// Static, so other scripts can read death without a reference. Start resets it because static
    /// values persist across scene reloads.
    /// </summary>
    public static bool playerIsDead;

    /// <summary>
    /// Cooldown in seconds between trigger hits. nextTakeDamage does the same for takeDamage calls.
    /// </summary>
    float nextHit = 0.3f;
    float nextTakeDamage = 1f;

    private float timeTo;
    private float timeToTakeDamage;

    /// <summary>
    /// Keeps a hit during the vignette's visible second from starting a second hide coroutine.
    /// </summary>
    private bool bloodAnimActive;

    // Start is called before the first frame update
    void Start() {
        playerIsDead = false;
        bloodAnimActive = false;
        hpText.hpValue = 100f;
    }
    void OnTriggerEnter(Collider other) {
        
        // timeTo starts at 0, so the first hit lands at once. After a hit it is set to 0.3 and
        // must count back down to zero or below before the next trigger hit counts.
        if(other.tag =="EnemyHitTrigger" && timeTo <= 0f) {
            hpText.hpValue -= 15;
            shakeAnim.SetTrigger("takeDamage");
            // Random.Range with int bounds excludes the upper bound, so rand is always a valid
            // index into clips.
            int rand = Random.Range(0, clips.Length);
            source.clip = clips[rand];
            source.Play();
            if (!bloodAnimActive) {
                animatedBloodUI.SetActive(true);
                StartCoroutine("DisableBloodVignette");
                bloodAnimActive = true;
            }
            timeTo = nextHit;
        }
        if (other.tag == "EnemyHitTriggerHeavy" && timeTo <= 0f)
        {
            hpText.hpValue -= 25;
            shakeAnim.SetTrigger("takeDamage");
            int rand = Random.Range(0, clips.Length);
            source.clip = clips[rand];
            source.Play();
            if (!bloodAnimActive)
            {
                animatedBloodUI.SetActive(true);
                StartCoroutine("DisableBloodVignette");
                bloodAnimActive = true;
            }
            timeTo = nextHit;
        }
        // A fall volume sets health to zero, and Update runs the death sequence on its next frame.
        if (other.tag == "fallKill") {
            hpText.hpValue = 0f;
        }
    }

    private void Update() {
        // Both timers keep decreasing past zero. The hit checks only test for values at or below
        // zero.
        timeTo -= Time.deltaTime;
        timeToTakeDamage -= Time.deltaTime;

        if(hpText.hpValue <= 0) {
            Destroy(animatedBloodUI);
            bloodUI.SetActive(true);
            playerIsDead = true;
            deathScreen.SetActive(true);
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            GameObject deadObj = Instantiate(deadPlayer, transform.position, transform.rotation);
            // The canvas renders through the dead object's camera, found through cameraRef, so the
            // death screen is drawn from that view.
            canvas.worldCamera = deadObj.GetComponent<cameraRef>().cam;

            foreach(GameObject ui in disableUI) {
                ui.SetActive(false);
            }

            // Deactivating the object stops Update, so the death sequence runs only once.
            this.gameObject.SetActive(false);
        }
    }

    IEnumerator DisableBloodVignette() {
        yield return new WaitForSeconds(1f);
        animatedBloodUI.SetActive(false);
        bloodAnimActive = false;
    }

    public void takeDamage() {
        if (timeToTakeDamage <= 0f) {
            hpText.hpValue -= 5;
            shakeAnim.SetTrigger("takeDamage");
            int rand = Random.Range(0, clips.Length);
            source.clip = clips[rand];
            source.Play();
            if (!bloodAnimActive) {
                animatedBloodUI.SetActive(true);
                StartCoroutine("DisableBloodVignette");
                bloodAnimActive = true;
            }
            timeToTakeDamage = nextTakeDamage;
        }
    }

    public AudioSource source;
    public AudioClip[] clips;
}
