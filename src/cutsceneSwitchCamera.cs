/*
 * After waitTime seconds, turns off the timeline object, toggles camera1 off and on and plays the
 * vehicle sound, then half a second later activates the dialogue object and starts its dialogue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class cutsceneSwitchCamera : MonoBehaviour
{
    public float waitTime;
    public GameObject timeline;
    public GameObject camera1;
    public GameObject camera2;
    public AudioSource vehicleSFX;
    public GameObject dialogueObj;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine("waitToSwitch");
    }

    IEnumerator waitToSwitch(){
        yield return new WaitForSeconds(waitTime);
        timeline.SetActive(false);
        camera1.SetActive(false);
        camera1.SetActive(true);
        vehicleSFX.Play();

        yield return new WaitForSeconds(0.5f);

        // The object must be active before startDialogue is called on its Dialogue component.
        dialogueObj.SetActive(true);
        dialogueObj.GetComponent<Dialogue>().startDialogue();
    }
}
