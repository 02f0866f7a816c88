/*
 * At start, destroys this object if another object with the same music tag already exists, leaving
 * the existing one in place.
 */
using UnityEngine;

public class destroyIfAudioPlaying : MonoBehaviour
{
    public bool isAmbiance;
    public bool isDrums;
    public bool isActionMusic;

    private GameObject[] audiosources;
    // Start is called before the first frame update
    void Start()
    {
        if(isDrums){
            audiosources = GameObject.FindGameObjectsWithTag("musicDrums");
        }
        if(isActionMusic){
            audiosources = GameObject.FindGameObjectsWithTag("actionMusic");
        }
        if(isAmbiance){
            audiosources = GameObject.FindGameObjectsWithTag("ambiance");
        }
        // The found set includes this object, so more than one means a duplicate; when several
        // flags are set, the last tag checked wins.
        if(audiosources.Length > 1){
            Destroy(gameObject);
        }
    }
}
