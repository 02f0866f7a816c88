/*
 * Tracks a door's open state and plays its opening and closing animations through triggers, with a
 * one-second lockout after each move so calls during an animation are ignored. Opening to the left
 * can also play a sting once, after a delay. The lock flags and unlockWith object are kept here
 * for other components, and unlockPassword clears only the code lock.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class door : MonoBehaviour
{
    private Animator Anim;
    /// <summary>
    /// These record which way the door is open; both false means closed.
    /// </summary>
    public bool b_openLeft;
    public bool b_openRight;
    /// <summary>
    /// True for one second after any move, and every open or close call does nothing meanwhile.
    /// </summary>
    public bool justMoved;

    public bool isLocked;
    public bool isLockedByCode;
    public bool isBroken;

    public GameObject unlockWith;
    public AudioSource doorSFX;

    [Header("Sting")]
    public float waitToPlayStingTime = 0.25f;
    public bool playStingOnOpen;
    private bool playedSting;
    public AudioSource sting;
    // Start is called before the first frame update
    void Start()
    {
        Anim = GetComponent<Animator>();
        b_openLeft = false;
        b_openRight = false;
        justMoved = false;
        playedSting = false;
    }

    public void openLeft(){
        if(!justMoved){
        Anim.SetTrigger("openLeft");
        b_openLeft = true;
        b_openRight = false;

        justMoved = true;
        StartCoroutine("stopJustMoved");
        doorSFX.Play();

        // playedSting is set as the delay starts, so the sting is queued at most once per door.
        if(playStingOnOpen && !playedSting){
            StartCoroutine("waitToPlaySting");
            playedSting = true;
        }
        }
    }
    public void openRight(){
        if(!justMoved){
        Anim.SetTrigger("openRight");
        b_openLeft = false;
        b_openRight = true;

        justMoved = true;
        StartCoroutine("stopJustMoved");
        doorSFX.Play();
        }
    }
    public void closeLeft(){
        if(!justMoved){
        Anim.SetTrigger("closeLeft");
        b_openLeft = false;
        b_openRight = false;

        justMoved = true;
        StartCoroutine("stopJustMoved");
        doorSFX.Play();
        }
    }
    public void closeRight(){
         if(!justMoved){
        Anim.SetTrigger("closeRight");
        b_openLeft = false;
        b_openRight = false;

        justMoved = true;
        StartCoroutine("stopJustMoved");
        doorSFX.Play();
        }
    }

    IEnumerator stopJustMoved(){
        yield return new WaitForSeconds(1f);
        justMoved = false;
    }

     IEnumerator waitToPlaySting(){
        yield return new WaitForSeconds(waitToPlayStingTime);
        sting.Play();
    }

    public void unlockPassword(){
        // isLocked and isBroken are left as they are.
        isLockedByCode = false;
    }
}
