/*
 * Drives an NPC on a NavMeshAgent through idle, patrol and flee states. FixedUpdate raycasts from
 * eyePoint each physics step to set inFov. Update reads inFov to switch idle or patrol into flee,
 * choosing a random flee point, raising npcCount's alert counter and screaming. Patrol moves
 * between waypoints tagged pos01 to pos04 with a pause at each. Other code steers it through
 * HasBeenShot, alertToSound and alertToScream; a sound makes an idle NPC turn toward where the
 * player stood and briefly widens fovRadius.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Audio;

public class npc : MonoBehaviour
{

    /// <summary>
    /// Seconds an idle NPC keeps turning toward a heard sound before resetRot makes it slerp back
    /// to startRot.
    /// </summary>
    public float lookAtSoundTime = 1f;
    [Header("Patrol")]
    public float waitBetweenPos = 2f;
    /// <summary>
    /// A sound heard while still running to a flee point clears this with no effect. It is set
    /// again each frame the NPC is within 3 units of its flee point, where a sound sends it to a
    /// new point.
    /// </summary>
    private bool canBeAlertedToSound = true;
    public float walkSpeed = 3f;
    public float runSpeed = 5.5f;
    private Transform player;
    private UnityEngine.AI.NavMeshAgent agent;
    private Animator Anim;
    public EnemyStates state;
    public AnimatorOverrideController animOverrideController;
    private float distanceFromPlayer;
    private float distanceFromDestination;
    private npcCount npcCountScript;
    private enemyHP hpScript;
    private bool lookToSound;
    public bool deactivateObj;
    public GameObject objToDeactivate;
    /// <summary>
    /// Rotation captured in Start, which an idle NPC returns to after looking toward a sound.
    /// </summary>
    private Quaternion startRot;
    private bool resetRot;
    /// <summary>
    /// Player position captured when a sound is heard; the NPC turns toward this fixed point, not
    /// the live player.
    /// </summary>
    private Vector3 playerPosStatic;
    /// <summary>
    /// Set true on fleeing from sight or a scream and never cleared after Start. Once set, it
    /// blocks the patrol triggers, the patrol coroutine and the turn toward a sound.
    /// </summary>
    private bool seenPlayer; 

    public bool playSpecialIdleAnim;

    [Header("Flee")]
    Transform fleePoint;
    public Transform[] fleePoints;
    public GameObject screamTrigger;
    public Transform screamPoint;
    /// <summary>
    /// Set on the first flee frame and never reset, so this NPC adds to npcAlertCount only once.
    /// </summary>
    public bool fleeing;

    /// <summary>
    /// patrols4 cycles pos01, pos02, pos03, pos04 and back to pos01, while patrols2 goes back and
    /// forth between pos01 and pos02.
    /// </summary>
    public bool Patrol;
    public bool patrols2;
    public bool patrols4 = true;
    public Transform patrolPos1;
    public Transform patrolPos2;
    public Transform patrolPos3;
    public Transform patrolPos4;


    [Header("FOV")]
    public bool inFov;
    /// <summary>
    /// fovAngle is rewritten every Update, so the value set here is not kept. On a sound, fovRadius
    /// is multiplied by fovRadiusShotExpandAmmount and divided back after searchShotTime; with the
    /// defaults, 10 becomes 40 for 3 s.
    /// </summary>
    public float fovRadius = 10f, fovAngle = 110f, fullAwarenessRadius = 2.5f, searchShotTime = 3f, fovRadiusShotExpandAmmount = 4f;
    /// <summary>
    /// Counts down every frame; fovRadius can only widen while this is at or below zero, and each
    /// widening sets it back to nextExpandMaxTime.
    /// </summary>
    private float timeToNextExpand;
    private float nextExpandMaxTime = 3f;
    public Transform eyePoint;
    public LayerMask fovMask;

    public AudioSource audioSource;
    public AudioClip[] audioClips;
    [Header("Audio")]
    public bool canScream = true;


    /// <summary>
    /// A patrolling NPC starts walking toward patrolPos1 at walkSpeed; the others start idle.
    /// </summary>
    void Start()
    {
        player = PlayerManager.instance.player.transform;
        npcCountScript = PlayerManager.instance.npcCountScript;
        hpScript = GetComponent<enemyHP>();
        agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
        Anim = GetComponentInChildren<Animator>();
        if (animOverrideController != null)
        {
            Anim.runtimeAnimatorController = animOverrideController;
        }
        // Replaces any AudioSource set in the inspector with the one on this GameObject.
        audioSource = gameObject.GetComponent<AudioSource>();
        canScream = true;
        startRot = transform.rotation;
        resetRot = false;
        fleeing = false;
        seenPlayer = false;

        if (Patrol)
        {
            state = EnemyStates.patrol;
            Anim.SetBool("isIdle", false);
            Anim.SetBool("isWalking", true);
            Anim.SetBool("isRunning", false);
            Anim.SetBool("isHitBool", false);
            agent.speed = walkSpeed;

            agent.SetDestination(patrolPos1.position);
        }

    }

    void Update()
    {
        distanceFromPlayer = Vector3.Distance(player.position, transform.position);
        timeToNextExpand -= Time.deltaTime;
        
        // Because patrol and flee are excluded, this runs only while idle, and only until the
        // player has been seen.
        if (lookToSound && state != EnemyStates.patrol && state != EnemyStates.flee) {
            if (!seenPlayer) {
                FacePlayerStatic();
                if (playSpecialIdleAnim) {
                    Anim.SetBool("isIdle", false);
                    Anim.SetBool("idleNormal", true);
                }
            }
        }

        // Each frame the Slerp moves the NPC a step toward startRot, and resetRot clears once
        // Unity's approximate quaternion equality holds. Leaving idle cancels the reset at once.
        if (resetRot)
        {
            
            if (state == EnemyStates.idle)
            {
                transform.rotation = Quaternion.Slerp(transform.rotation, startRot, Time.deltaTime * 8f);
                if (transform.rotation == startRot) {
                    resetRot = false;
                }
            } else {
                resetRot = false;
            }
        }

        // At 180 the angle test in CheckFov passes in every direction, so a player this close is
        // seen even from behind.
        if (distanceFromPlayer <= fullAwarenessRadius)
        {
            fovAngle = 180;
        }
        else
        {
            fovAngle = 110f;
        }
        
        switch (state)
        {
            //idle
            case (EnemyStates.idle):
                // A Patrol NPC does not stay idle; the rest of this case still runs this frame
                // before the switch takes effect.
                if (Patrol)
                {
                    state = EnemyStates.patrol;
                }

                if (!lookToSound)
                {
                    Anim.SetBool("isIdle", true);
                }

                if (playSpecialIdleAnim) {
                    if (!lookToSound) {
                        Anim.SetBool("idleNormal", false);
                    }
                }

                Anim.SetBool("hiding", false);
                Anim.SetBool("isWalking", false);
                Anim.SetBool("isRunning", false);
                Anim.SetBool("isHitBool", false);
                agent.isStopped = true;
                

                // Random.Range with int bounds never returns the upper bound, so any index from 0
                // to Length-1 can be picked. fleePoints must not be empty, or the index throws.
                if (inFov)
                {
                    int index = Random.Range(0, fleePoints.Length);
                    fleePoint = fleePoints[index];
                    agent.speed = runSpeed;
                    if (deactivateObj) {
                        objToDeactivate.SetActive(false);
                    }
                    seenPlayer = true;
                    state = EnemyStates.flee;
                }
            break;
            case (EnemyStates.patrol):
                // Without Patrol it drops to idle, but the rest of this case still runs this
                // frame.
                if (!Patrol)
                {
                    state = EnemyStates.idle;
                }
                agent.isStopped=false;
                if (inFov)
                {
                    int index = Random.Range(0, fleePoints.Length);
                    fleePoint = fleePoints[index];
                    agent.speed = runSpeed;
                    seenPlayer = true;
                    state = EnemyStates.flee;
                }
            break;
            case (EnemyStates.flee):
                // Runs once per NPC because fleeing is never reset. The NPC that raises the count
                // from zero or below plays the sting, and dead NPCs are not counted.
                if (!fleeing && !hpScript.dead)
                {
                    if (npcCountScript.npcAlertCount <= 0) {
                        npcCountScript.playSting();
                    }
                    npcCountScript.npcAlertCount += 1;
                }
                fleeing = true;
                // The destination is set every flee frame, so a point changed by findNewFleePoint
                // is used on the next frame.
                agent.SetDestination(fleePoint.position);
                agent.isStopped = false;
                distanceFromDestination = Vector3.Distance(fleePoint.position, transform.position);
                
                // Running or idle animation follows the agent's actual speed, so an NPC that is
                // blocked or has arrived stops its run cycle.
                if (agent.velocity.magnitude > 0)
                {
                    Anim.SetBool("isIdle", false);
                    Anim.SetBool("hiding", false);
                    Anim.SetBool("isWalking", false);
                    Anim.SetBool("isRunning", true);
                    Anim.SetBool("isHitBool", false);
                }
                else
                {   
                    Anim.SetBool("isIdle", true);
                    Anim.SetBool("hiding", false);
                    Anim.SetBool("isWalking", false);
                    Anim.SetBool("isRunning", false);
                    Anim.SetBool("isHitBool", false);
                }

                // Within 3 units the NPC counts as hiding. It stops, takes the hiding pose, turns
                // to match the flee point's rotation, and picks another point if it sees the
                // player again.
                if (distanceFromDestination <= 3f)
                {
                    canBeAlertedToSound = true;
                    agent.isStopped = true;
                    Anim.SetBool("isIdle", false);
                    Anim.SetBool("hiding", true);
                    Anim.SetBool("isWalking", false);
                    Anim.SetBool("isRunning", false);
                    Anim.SetBool("isHitBool", false);
                    if (transform.rotation != fleePoint.rotation)
                    {
                        transform.rotation = Quaternion.Slerp(transform.rotation, fleePoint.rotation, Time.deltaTime * 8f);
                    }
                    if (inFov)
                    {
                        findNewFleePoint();
                    }
                }

                // canScream starts true and is set again when findNewFleePoint picks a different
                // point, so one scream plays on entering flee and one more for each new point. The
                // spawned trigger is parented to the NPC and destroyed after 0.5 s.
                if (canScream)
                {
                    int index = Random.Range(0, audioClips.Length);
                    audioSource.clip = audioClips[index];
                    audioSource.PlayOneShot(audioSource.clip);
                    GameObject screamObject = Instantiate(screamTrigger, screamPoint.position, Quaternion.identity);
                    screamObject.transform.parent = this.transform;
                    Destroy(screamObject, 0.5f);
                    canScream = false;
                }
            break;
        }
    }

    /// <summary>
    /// Waypoints are found by the tag of the trigger entered. Each arrival waits waitBetweenPos
    /// seconds and then heads to the next waypoint.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (Patrol && !seenPlayer)
        {
            if (patrols4)
            {
                if (other.tag == "pos01") {
                    StartCoroutine("waitToNextPos", patrolPos2);
                }
                if (other.tag == "pos02") {
                    StartCoroutine("waitToNextPos", patrolPos3);
                }
                if (other.tag == "pos03") {
                    StartCoroutine("waitToNextPos", patrolPos4);
                }
                if (other.tag == "pos04") {
                    StartCoroutine("waitToNextPos", patrolPos1);
                }
            }
            if (patrols2)
            {
                if (other.tag == "pos01") {
                    StartCoroutine("waitToNextPos", patrolPos2);
                }
                if (other.tag == "pos02") {
                    StartCoroutine("waitToNextPos", patrolPos1);
                }  
            }
        }



    }

    /// <summary>
    /// seenPlayer is checked both before and after the wait, so an NPC that starts fleeing during
    /// the pause is not sent back onto its route.
    /// </summary>
    IEnumerator waitToNextPos(Transform patrolPos) {
        if (!seenPlayer) {
            Anim.SetBool("isIdle", true);
            Anim.SetBool("isWalking", false);
            Anim.SetBool("isRunning", false);
            Anim.SetBool("isHitBool", false);
        }
        yield return new WaitForSeconds(waitBetweenPos);
        if (!seenPlayer)
        {
            Anim.SetBool("isIdle", false);
            Anim.SetBool("isWalking", true);
            Anim.SetBool("isRunning", false);
            Anim.SetBool("isHitBool", false);
            agent.SetDestination(patrolPos.position);
        }
    }

    /// <summary>
    /// Callers are the hiding check in Update, HasBeenShot and alertToSound. The agent is only
    /// resumed while it is enabled.
    /// </summary>
    public void findNewFleePoint()
    {
        if (agent.enabled)
        {
            agent.isStopped = false;
        }
        int index = Random.Range(0, fleePoints.Length);
        // If the random pick equals the current point, it stays unchanged and does not scream
        // again, so with one flee point the NPC never moves on.
        if (fleePoints[index] != fleePoint)
        {
            canScream = true;
            fleePoint = fleePoints[index];
        }

    }

    void FacePlayer()
    {
        Vector3 direction = (player.position - transform.position).normalized;
        Quaternion lookRot = Quaternion.LookRotation(new Vector3(direction.x, 0f, direction.z));
        transform.rotation = Quaternion.Slerp(transform.rotation, lookRot, Time.deltaTime * 8f);
    }

    /// <summary>
    /// The direction is flattened to the XZ plane, so the NPC only turns around its vertical axis.
    /// Slerping by deltaTime*8 eases the turn instead of snapping it.
    /// </summary>
    void FacePlayerStatic()
    {
        Vector3 direction = (playerPosStatic - transform.position).normalized;
        Quaternion lookRot = Quaternion.LookRotation(new Vector3(direction.x, 0f, direction.z));
        transform.rotation = Quaternion.Slerp(transform.rotation, lookRot, Time.deltaTime * 8f);
    }

    /// <summary>
    /// While hp is above zero, this switches any state to flee after choosing a new flee point. The
    /// optional object is hidden even when hp is already zero.
    /// </summary>
    public void HasBeenShot()
    {
        if (deactivateObj) {
           objToDeactivate.SetActive(false);
        }
        if (hpScript.hp > 0)
        {
            findNewFleePoint();
            agent.speed = runSpeed;
            state = EnemyStates.flee;
        }
    }

    /// <summary>
    /// If idle, it widens fovRadius at most once per nextExpandMaxTime window and starts the
    /// look-at timer. In other states it uses canBeAlertedToSound. distanceFromDestination stays 0
    /// until the NPC first flees, so the first sound heard while patrolling picks a flee point
    /// without changing state.
    /// </summary>
    public void alertToSound()
    {
        playerPosStatic = player.transform.position;
        resetRot = false;
        if (state == EnemyStates.idle)
        {
            if (timeToNextExpand <= 0f) {
                StartCoroutine("resetFovRadius");
                fovRadius *= fovRadiusShotExpandAmmount;
                timeToNextExpand = nextExpandMaxTime;
            }
            lookToSound = true;
            // Stopping first restarts the full lookAtSoundTime countdown, so an earlier sound
            // cannot end the look early.
            StopCoroutine("stopLookingToSound");
            StartCoroutine("stopLookingToSound");
        }
        else
        {
                if (canBeAlertedToSound)
                {
                    if (distanceFromDestination <= 3f)
                    {
                        findNewFleePoint();
                    }
                    canBeAlertedToSound = false;
                } 
        }
    }

    /// <summary>
    /// Idle or patrolling NPCs pick a fresh flee point, while one already fleeing keeps its current
    /// point. Either way it now runs and counts as having seen the player.
    /// </summary>
    public void alertToScream()
    {
        if (state == EnemyStates.idle || state == EnemyStates.patrol)
        {
            int index = Random.Range(0, fleePoints.Length);
            fleePoint = fleePoints[index];
        }
        agent.speed = runSpeed;
        agent.updateRotation = true;
        seenPlayer = true;
        state = EnemyStates.flee;
    }

    IEnumerator stopLookingToSound() 
    {
        yield return new WaitForSeconds(lookAtSoundTime);
        resetRot = true;
        lookToSound = false;
    }

    IEnumerator resetFovRadius()
    {
        yield return new WaitForSeconds(searchShotTime);
        fovRadius /= fovRadiusShotExpandAmmount;
    }

    /// <summary>
    /// Editor-only drawing of the current fovRadius and the two fovAngle edges that CheckFov tests.
    /// </summary>
    public void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, fovRadius);

        Vector3 rightFov = Quaternion.AngleAxis(-fovAngle, Vector3.up) * transform.forward * fovRadius;
        Vector3 leftFov = Quaternion.AngleAxis(fovAngle, Vector3.up) * transform.forward * fovRadius;

        Gizmos.color = Color.yellow;
        Gizmos.DrawRay(transform.position, rightFov);
        Gizmos.DrawRay(transform.position, leftFov);
    }

    /// <summary>
    /// inFov is true only when the first hit on fovMask within fovRadius is tagged Player and lies
    /// within fovAngle of eyePoint.forward. Vector3.Angle gives 0 to 180, so 110 accepts targets up
    /// to 110 degrees to either side.
    /// </summary>
    public void CheckFov(Transform target)
    {
        Vector3 targetDir = (target.position - eyePoint.position).normalized;

        // Zeroing y makes the angle test ignore height, but the raycast still uses the full 3D
        // direction.
        targetDir.y *= 0;

        if (Physics.Raycast(eyePoint.position, target.position - (eyePoint.position), out RaycastHit hit, fovRadius, fovMask))
        {
            if (Vector3.Angle(eyePoint.forward, targetDir) <= fovAngle && hit.transform.tag == "Player")
            {
                inFov = true;
            }
            else
            {
                inFov = false;
            }
        }
        else
        {
            inFov = false;
        }
    }

    /// <summary>
    /// Runs at the physics rate; Update acts on whatever inFov this last set.
    /// </summary>
    void FixedUpdate()
    {
        CheckFov(player);
    }

    public enum EnemyStates
    {
        idle,
        patrol,
        flee
    }
}
