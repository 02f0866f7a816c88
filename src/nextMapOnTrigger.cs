/*
 * When an object tagged Player enters this trigger, the fade-out object is shown at once. After
 * waitForFade seconds, the player's HP and both ammo counts are saved and the next scene in build
 * order is loaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class nextMapOnTrigger : MonoBehaviour
{

    public float waitForFade = 0.5f;
    public GameObject fadeOut;

    void OnTriggerEnter(Collider other) {
        if (other.tag == "Player") {
            StartCoroutine("waitToStartDialogue");
            fadeOut.SetActive(true);
        }
    }

     IEnumerator waitToStartDialogue() {
        yield return new WaitForSeconds(waitForFade);
        // These are static fields, which keep their values through the scene load below.
        saveLoadStats.HPCount = hpText.hpValue;
        saveLoadStats.loadedAmmoCount = shotgunScript.LoadedAmmo;
        saveLoadStats.storedAmmoCount = shotgunScript.AmmoCount;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
}
