/*
 * Crossfades the level's audio according to NPC alerts. Ambience fades in from Start. Chase music
 * replaces it while npcAlertCount is above zero, and ambience returns when the count drops while
 * NPCs remain. Once count reaches zero, end music plays a single time and fades after 14 s. All
 * fades run as audioManager.fade coroutines, taken from PlayerManager or, on the main menu, from
 * this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class npcCount : MonoBehaviour
{
    public GameObject[] npcs;
    public float count;
    public bool PlayEndMusic;
    public float npcAlertCount;
    public bool useDynamciMusic;
    private audioManager audioManagerScript;

    [Header("Ambiant Sound")]
    public AudioSource ambiance;
    public float ambianceVolume;
    public float ambinaceFadeSpeed = 0.35f;

    [Header("Chase Music")]
    public AudioSource chaseMusic;

    public float chaseVolume = 0.15f;
    public float chaseFadeSpeed = 0.35f;

    [Header("End Music")]
    public AudioSource endMusic;
    public float endMusicVolume;
    public float endMusicFadeSpeed;
    public bool endMusicPlayed;

    [Header("Stings")]
    public AudioSource sting;
    public bool isMainMenu;

    void Start()
    {
        if (!isMainMenu) {
            audioManagerScript = PlayerManager.instance.audioManagerScript;
        } else {
            audioManagerScript = GetComponent<audioManager>();
        }
        // count starts at the length of npcs and is compared against zero below.
        count = npcs.Length;

        ambiance.Play();
        // Volume is set to zero before the fade, so ambience rises from silence.
        ambiance.volume = 0;
        StartCoroutine(audioManagerScript.fade(ambiance, 1f, ambianceVolume, 0));
    }

    void Update()
    {
        if (!useDynamciMusic) {
            return;
        }
        // The volume checks keep a new crossfade from starting while chase music is already
        // audible.
        if (npcAlertCount > 0f && chaseMusic.volume <= 0f)
        {
            StartCoroutine(audioManagerScript.fade(chaseMusic, 1f, chaseVolume, 0f));
            StartCoroutine(audioManagerScript.fade(ambiance, 1f, 0, 0f));
            chaseMusic.Play();
        }

        // Requiring count above zero leaves the finished-level case to the end-music branch.
        if (npcAlertCount <= 0f && count > 0 && ambiance.volume <= 0f)
        {
            StartCoroutine(audioManagerScript.fade(ambiance, 1f, ambianceVolume, 0f));
            StartCoroutine(audioManagerScript.fade(chaseMusic, 1f, 0, 1f));
        }

        // endMusicPlayed makes this branch run only once.
        if (count <= 0 && PlayEndMusic && !endMusicPlayed)
        {
            StartCoroutine("waitToFadeEndMusic");
            if (ambiance.volume > 0f)
            {
                StartCoroutine(audioManagerScript.fade(ambiance, 1f, 0f, 0f));
            }
            if (chaseMusic.volume > 0f)
            {
                StartCoroutine(audioManagerScript.fade(chaseMusic, 1f, 0, 0f));
            }
            endMusic.Play();
            endMusicPlayed = true;
        }
    }

    public void playSting() {
        sting.Play();
    }

    /// <summary>
    /// Fades out each source that is still audible; chase and end music are only touched when
    /// dynamic music is on.
    /// </summary>
    public void fadeOutAll(float fadeSpeed) {
        if (ambiance.volume > 0f)
            {
                StartCoroutine(audioManagerScript.fade(ambiance, 1f, 0, 0f));
            }

        if (useDynamciMusic) {
            if (chaseMusic.volume > 0f)
            {
                StartCoroutine(audioManagerScript.fade(chaseMusic, 1f, 0, 0f));
            }

            if (endMusic.volume > 0f)
            {
                StartCoroutine(audioManagerScript.fade(endMusic, 1f, 0, 0f));
            }
        }
    }

    /// <summary>
    /// Fourteen seconds after the end music starts, it fades out, and ambience fades back in unless
    /// interactRaycast.endedLevel is set.
    /// </summary>
    IEnumerator waitToFadeEndMusic() {
        yield return new WaitForSeconds(14f);
        StartCoroutine(audioManagerScript.fade(endMusic, 3.5f, 0f, 0f));
        if (!interactRaycast.endedLevel) {
            StartCoroutine(audioManagerScript.fade(ambiance, 1f, ambianceVolume, 1f));
        }
    }
}
