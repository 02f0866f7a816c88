/*
 * Opens and closes a readable note. readNote shows the note UI, hides the HUD and sets
 * PlayerManager.isInteracting, which the mouse-look code checks to freeze the camera. stopReading
 * restores the HUD and can also activate an object. Two short coroutines then re-arm the flags, so
 * canStopReading turns true 0.1 s after opening and canRead turns true 0.15 s after closing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class note : MonoBehaviour
{
    public GameObject noteUi;
    public GameObject hud;
    /// <summary>
    /// Static, so every note instance shares it; closing any note clears it for all of them until
    /// waitToRead finishes.
    /// </summary>
    public static bool canRead;
    public bool canStopReading;
    public AudioSource paperSFX;

    public bool activateOnExit;
    public GameObject activateObj;
    public GameObject flareObj;

    public bool activatePickUpBool;
    public BoxCollider pickUpCollider;
    public GameObject pickUpFlareObj;
    
    void Start() {
        canStopReading = true;
        canRead = true;
    }

    public void readNote()
    {
        noteUi.SetActive(true);
        hud.SetActive(false);
        PlayerManager.isInteracting = true;
        canStopReading = false;
        paperSFX.Play();
        StartCoroutine("waitToStopReading");
    }

    public void stopReading() {
        noteUi.SetActive(false);
        hud.SetActive(true);
        canRead = false;
        paperSFX.Play();

        if (activateOnExit) {
            activateObj.SetActive(true);
        }
        StartCoroutine("waitToRead");
    }

    /// <summary>
    /// Does nothing unless activatePickUpBool is set; when set, it enables a separate pick-up's
    /// collider and flare.
    /// </summary>
    public void activatePickUp() {
        if (activatePickUpBool) {
            pickUpCollider.enabled = true;
            pickUpFlareObj.SetActive(true);
        }
    }

    IEnumerator waitToStopReading()
    {
        yield return new WaitForSeconds(0.1f);
        canStopReading = true;
    }

    IEnumerator waitToRead()
    {
        yield return new WaitForSeconds(0.15f);
        canRead = true;
        // isInteracting is released here rather than in stopReading, so the camera stays frozen
        // through the 0.15 s delay.
        PlayerManager.isInteracting = false;
    }
}
