/*
 * At start, finds an object with the chosen music tag and fades its AudioSource to silence over
 * one second through the audioManager coroutine. In the main menu the audioManager comes from this
 * object, elsewhere from PlayerManager.
 */
using UnityEngine;

public class destroyPlayingAudio : MonoBehaviour
{
    private audioManager audiomanagerScript;
    public bool destroyAmbiance;
    public bool destroyDrums;
    public bool destroyActionMusic;
    public bool destroyActionMusic2;
    public bool isMainMenu;
    private GameObject audiosource;
    // Start is called before the first frame update
    void Start()
    {
        if(!isMainMenu){
            audiomanagerScript = PlayerManager.instance.audioManagerScript;
        }
        else {
            audiomanagerScript = gameObject.GetComponent<audioManager>();
        }
        // When several flags are set, the last matching tag checked replaces the earlier ones.
        if(destroyAmbiance){
            audiosource = GameObject.FindGameObjectWithTag("ambiance");
        }
        if(destroyDrums){
            audiosource = GameObject.FindGameObjectWithTag("musicDrums");
        }
        if(destroyActionMusic){
            audiosource = GameObject.FindGameObjectWithTag("actionMusic");
        }
        if(destroyActionMusic2){
            audiosource = GameObject.FindGameObjectWithTag("actionMusic2");
        }

        // Nothing happens when no object has the tag. The coroutine runs on this component, so it
        // stops if this object is destroyed or disabled.
        if(audiosource != null){
            StartCoroutine(audiomanagerScript.fade(audiosource.GetComponent<AudioSource>(), 1f, 0f, 0));
        }
    }
}
