/*
 * Drives a NavMesh dog that follows the player: it idles and faces the player within 1.5 units
 * beyond the stopping distance, walks in a middle band and runs when far, with matching animator
 * bools. runToPlace sends it sprinting to a fixed point, where it deactivates on arrival, and pat
 * plays a sound and animation, then restores canPat after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class dogController : MonoBehaviour
{
    public float walkSpeed = 3.5f;
    public float runSpeed = 5;
    public float runOffSpeed = 7.5f;
    private Transform player;
    private NavMeshAgent agent;
    private Animator Anim;
    private textDisplay textDisplayScript;

    private float distanceFromPlayer;
    private float distanceFromRunPoint;
    public bool isIdle;
    public bool canPat;
    public float patLength;
    public AudioSource patSnd;

    /// <summary>
    /// Once true, Update stops following the player and only checks arrival.
    /// </summary>
    public bool runningToPlace;
    public Transform runToPosition;
    // Start is called before the first frame update
    void Start()
    {
        player = PlayerManager.instance.player.transform;
        agent = GetComponent<NavMeshAgent>();
        Anim = GetComponentInChildren<Animator>();
        textDisplayScript = PlayerManager.instance.textDisplayScript;
        canPat = true;
    }

    // Update is called once per frame
    void Update()
    {
        if(runningToPlace){
            
            distanceFromRunPoint = Vector3.Distance(runToPosition.position, transform.position);
            // Within 3 units of the point the whole object is deactivated.
            if(distanceFromRunPoint < 3){
                
                gameObject.SetActive(false);
            }
        }
        else {
            distanceFromPlayer = Vector3.Distance(player.position, transform.position);

            // With stoppingDistance 2, the dog stops and turns to the player at 3.5 units or
            // closer.
            if(distanceFromPlayer <= agent.stoppingDistance + 1.5f){
                agent.isStopped = true;
                FacePlayer();
                Anim.SetBool("isIdle", true);
                Anim.SetBool("isWalking", false);
                Anim.SetBool("isRunning", false);
                isIdle = true;
            }
            else{
                isIdle = false;
            }

            // With stoppingDistance 2: beyond 7 it runs, from 4 to 6.5 it walks, and between 6.5
            // and 7, or 3.5 and 4, no branch runs and the previous speed and animation carry on.
            if(distanceFromPlayer > agent.stoppingDistance + 2){
                if(distanceFromPlayer > agent.stoppingDistance + 5 && distanceFromPlayer > agent.stoppingDistance + 4.5f){
                    agent.speed = runSpeed;
                    agent.SetDestination(player.position);
                    agent.isStopped = false;
                    Anim.SetBool("isIdle", false);
                    Anim.SetBool("isWalking", false);
                    Anim.SetBool("isRunning", true);
                }
                
                if(distanceFromPlayer < agent.stoppingDistance + 4.5f){
                    agent.speed = walkSpeed;
                    agent.SetDestination(player.position);
                    agent.isStopped = false;
                    Anim.SetBool("isIdle", false);
                    Anim.SetBool("isWalking", true);
                    Anim.SetBool("isRunning", false);
                }
            }
        }
    }

    /// <summary>
    /// Called by the run trigger; setting runningToPlace hands control from following to the
    /// arrival check.
    /// </summary>
    public void runToPlace(){
                patSnd.Play();
                runningToPlace = true;
                agent.speed = runOffSpeed;
                agent.SetDestination(runToPosition.position);
                agent.isStopped = false;
                Anim.SetBool("isIdle", false);
                Anim.SetBool("isWalking", false);
                Anim.SetBool("isRunning", true);
    }

    /// <summary>
    /// pat does not check canPat itself; it clears it, and waitToPat restores it after patLength
    /// seconds.
    /// </summary>
    public void pat(){
        patSnd.Play();
        Anim.SetTrigger("pat");
        canPat = false;
        StartCoroutine("waitToPat");
    }

    IEnumerator waitToPat(){
        yield return new WaitForSeconds(patLength);
        canPat = true;
    }

    void FacePlayer()
    { 
        Vector3 direction = (player.position - transform.position).normalized;
        // The direction is flattened to the horizontal plane so the dog turns without tilting.
        Quaternion lookRotation = Quaternion.LookRotation(new Vector3(direction.x, 0, direction.z));
        transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime * 8f);
    }
}
