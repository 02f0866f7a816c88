/*
 * When enabled, shows a fade-out object, then after waitForFade seconds copies HP and both ammo
 * counts into saveLoadStats and loads the next scene in build order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class cutsceneEnd : MonoBehaviour
{
    public GameObject fadeOut;
    public float waitForFade = 0.5f;
    private void OnEnable()
    {
        StartCoroutine("waitToStartDialogue");
        fadeOut.SetActive(true);
    }

    IEnumerator waitToStartDialogue(){
        yield return new WaitForSeconds(waitForFade);
        // The stats are stored in static fields, so they outlive the scene load below.
        saveLoadStats.HPCount = hpText.hpValue;
        saveLoadStats.loadedAmmoCount = shotgunScript.LoadedAmmo;
        saveLoadStats.storedAmmoCount = shotgunScript.AmmoCount;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
}
