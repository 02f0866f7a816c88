/*
 * On start, hands this audio source and its fade settings to an audioManager on the same object,
 * which runs the fade.
 */
using UnityEngine;

public class fadeInAudio : MonoBehaviour
{
    private audioManager audioManagerScript;
    public AudioSource audiosource;
    public float volume;
    public float fadeTime;
    public float waitTime;

    void Start()
    {
        audioManagerScript = GetComponent<audioManager>();
        StartCoroutine(audioManagerScript.fade(audiosource, fadeTime, volume, waitTime));
    }
}
