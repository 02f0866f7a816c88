/*
 * Watches a remaining-enemy count that other code lowers. At zero it enables talking on listed
 * Dialogue scripts, starts the configured audio fades, and on the final map near the vehicle or in
 * a boss fight fades out, saves HP and ammo to saveLoadStats and loads the next scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class enemyCount : MonoBehaviour
{
    private Transform player;
    /// <summary>
    /// Everything below reacts when this reaches zero or less.
    /// </summary>
    public float count;
    public bool activateDialogueOnZero;
    public Dialogue[] dialogueScripts;
    private int scriptCount;
    private bool activateScripts = true;

    public bool finalMap;

    public Transform vehiclePos;
    public GameObject fadeOut;
    public float fadeWaitLenght = 1f;
    public float fadeLenght = 0.5f;

    public bool isBossFight;

    [Header("FADE AUDIO")]
    private audioManager audioManagerScript;
    public bool fadeAudio;
    private bool startedFade;
    public AudioSource fadeOutSource;
    public float sourceVol1;
    public float sourceFadeTime1;
    public float sourceWaitTime1;
    public AudioSource fadeInSource;
    public float sourceVol2;
    public float sourceFadeTime2;
    public float sourceWaitTime2;

    // Start is called before the first frame update
    void Start()
    {
        player = PlayerManager.instance.player.transform;
        audioManagerScript = PlayerManager.instance.audioManagerScript;
    }

    // Update is called once per frame
    void Update()
    {
        // scriptCount grows by the array length in one pass, so this loop runs for a single frame
        // before the check below stops it.
        if(activateDialogueOnZero && count <= 0 && activateScripts){
            foreach(Dialogue d in dialogueScripts){
                d.canTalk = true;
                scriptCount++;
            }
        }

        // With an empty array, 0 >= 0 switches this off on the first frame.
        if(scriptCount >= dialogueScripts.Length){
            activateScripts = false;
        }

        // The player must be within 27 units of the vehicle position.
        if(finalMap && count <= 0 && (Vector3.Distance(player.position, vehiclePos.position) <= 27)){
            StartCoroutine("waitToNextLevel");
        }

        if(isBossFight && count <= 0){
            StartCoroutine("waitToNextLevel");
        }
        // startedFade makes the two fades start only once; each waits its own delay before
        // ramping.
        if(fadeAudio && !startedFade && count <= 0){
            StartCoroutine(audioManagerScript.fade(fadeOutSource, sourceFadeTime1, sourceVol1, sourceWaitTime1));
            StartCoroutine(audioManagerScript.fade(fadeInSource, sourceFadeTime2, sourceVol2, sourceWaitTime2));
            startedFade = true;
        }
    }

    /// <summary>
    /// Waits, shows the fade-out, waits for it to finish, then saves the stats into statics before
    /// the scene changes.
    /// </summary>
    IEnumerator waitToNextLevel(){
        yield return new WaitForSeconds(fadeWaitLenght);
        fadeOut.SetActive(true);
        yield return new WaitForSeconds(fadeLenght);
        saveLoadStats.HPCount = hpText.hpValue;
        saveLoadStats.loadedAmmoCount = shotgunScript.LoadedAmmo;
        saveLoadStats.storedAmmoCount = shotgunScript.AmmoCount;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
}
