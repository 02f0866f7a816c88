using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Wake-up intro: player controls are off while the get-up animation plays, then handed back.
/// </summary>
public class animationToPlayerTransition : MonoBehaviour
{
    // animation length
    public float animationTime;

    // anim
    public Animator Anim;

    // controlls change offset... looking around, movement etc
    public mouseLook mouseScript;
    public controllerMovement movementScript;
    public crouch crouchScript;
    public footsteps footstepScript;
    public camerazoom zoomScript;

    public GameObject playerBody;

    // the ahead render transform to lift the player up when animation finishes
    public Transform playerCamera;

    // the end position of the camera
    Vector3 camEndPos;
    public float waitToPlyBedSFX = 1.5f;
    public float waitForText = 3f;
    public float stationStingWait = 2f;
    public bool useTimer = true;

    // in some objectives, body is disabled for better immersion
    public bool disableBody = true;

    // sound effects
    public AudioSource bedSFX;
    public AudioSource stationStingSFX;
    void Start()
    {
        // disables player controls while animation is playing
        mouseScript.enabled = false;
        // The crouch script is not disabled here, so it keeps working during the intro.
        movementScript.enabled = false;
        footstepScript.enabled = false;
        zoomScript.enabled = false;

        // if seperate os radio, then plays sting immediately, if not it waits
        if (useTimer)
        {
            StartCoroutine("waitToEndText");
        }
        else
        {
            StartCoroutine("waitToPlaySting");
        }
        camEndPos = new Vector3(0, .8f, 0);
    }

    // plays tator sound straight away
    IEnumerator waitToPlaySting()
    {
        yield return new WaitForSeconds(stationStingWait);
        stationStingSFX.Play();
    }

    // when text finishes, plays animation
    IEnumerator waitToEndText()
    {
        yield return new WaitForSeconds(waitForText);
        Anim.SetTrigger("getUp");

        // waits again for animation before scripts are re enabled
        StartCoroutine("waitToEnablePlayer");

        // plays bad sound at start of animation
        StartCoroutine("waitToPlaySFX");
    }

    IEnumerator waitToEnablePlayer()
    {
        yield return new WaitForSeconds(animationTime);
        // Animator is turned off before camera placement so it cannot override the camera's local
        // position.
        Anim.enabled = false;

        // enables scritps again
        mouseScript.enabled = true;
        movementScript.enabled = true;
        footstepScript.enabled = true;
        zoomScript.enabled = true;


        // disables player body
        if (disableBody == true)
        {
            playerBody.SetActive(false);
        }

        // makes the player look ahead again so they are not facing the ground
        playerCamera.localPosition = camEndPos;
    }

    IEnumerator waitToPlaySFX()
    {
        yield return new WaitForSeconds(waitToPlyBedSFX);
        bedSFX.Play();
    }

    // for other uses sometimes
    public void enablePlayer()
    {
        Anim.enabled = false;

        // enables scritps again
        mouseScript.enabled = true;
        movementScript.enabled = true;
        footstepScript.enabled = true;
        zoomScript.enabled = true;

        playerCamera.localPosition = camEndPos;


    }
}
