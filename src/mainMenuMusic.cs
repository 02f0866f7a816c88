/*
 * Fades the menu ambiance in on start and out on request through an audioManager on the same
 * object; the fade-in object is switched on first.
 */
using UnityEngine;

public class mainMenuMusic : MonoBehaviour
{
    private audioManager audioManagerScript;
    public AudioSource ambiance;
    public float ambinaceFadeSpeed = 0.35f;

    public float ambianceVolume;
    public GameObject fadeIn;
    
    void Start()
    {
        fadeIn.SetActive(true);
        audioManagerScript = gameObject.GetComponent<audioManager>();
        ambiance.Play();
        // Starts at zero so the fade rises from silence.
        ambiance.volume = 0;
        StartCoroutine(audioManagerScript.fade(ambiance, 1f, ambianceVolume, 0f));
    }

    public void fadeOut()
    {
        // Skips the fade when the ambiance is already silent.
        if(ambiance.volume > 0)
        {
            StartCoroutine(audioManagerScript.fade(ambiance, 1f, 0f, 0f));
        }
    }
}
