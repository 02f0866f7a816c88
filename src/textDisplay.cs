/*
 * Shows one pickup message at a time in a shared text object and hides it two seconds after the
 * latest message. Each display method sets the text and shows the object. It then stops the
 * pending hide coroutine and starts a new one, so each new message restarts the two-second timer.
 * Start launches the first hide coroutine so that deactivateCoroutine is set before any
 * StopCoroutine call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class textDisplay : MonoBehaviour {

    public GameObject pickupTextObj;
    public TextMeshProUGUI pickupText;

    private Coroutine deactivateCoroutine;

    weaponSwitching switchingScript;

    void Start() {
        // Also hides the text two seconds after load.
        deactivateCoroutine = StartCoroutine(deactivateText());
    }

    public void displayPatText() {
        pickupText.text = "GOOD GIRL";
        pickupTextObj.SetActive(true);
        StopCoroutine(deactivateCoroutine);
        deactivateCoroutine = StartCoroutine(deactivateText());
    }

    public void displayItemPickupText(string itemType) {
        pickupText.text = "PICKED UP " + itemType;
        pickupTextObj.SetActive(true);
        StopCoroutine(deactivateCoroutine);
        deactivateCoroutine = StartCoroutine(deactivateText());
    }

    public void displayHpPickupText(float hpAmount) {
        // The float is concatenated with default formatting, so 25 prints as "25".
        pickupText.text = "RESTORED " + hpAmount + " HEALTH";
        pickupTextObj.SetActive(true);
        StopCoroutine(deactivateCoroutine);
        deactivateCoroutine = StartCoroutine(deactivateText());
    }

    public void displayAmmoPickupText(int ammoAmount) {
        // Uses the plural above 1 and the singular for 1 or less.
        if (ammoAmount > 1) {
            pickupText.text = "PICKED UP " + ammoAmount + " SHOTGUN SHELLS";
        }
        else {
            pickupText.text = "PICKED UP " + ammoAmount + " SHOTGUN SHELL";
        }
        
        pickupTextObj.SetActive(true);
        StopCoroutine(deactivateCoroutine);
        deactivateCoroutine = StartCoroutine(deactivateText());
    }

    public void displayMaxedHPText() {
        pickupText.text = "YOU ARE AT MAX HEALTH";
        pickupTextObj.SetActive(true);
        StopCoroutine(deactivateCoroutine);
        deactivateCoroutine = StartCoroutine(deactivateText());
    }

    IEnumerator deactivateText() {
        yield return new WaitForSeconds(2f);
        pickupTextObj.SetActive(false);
    }
}
