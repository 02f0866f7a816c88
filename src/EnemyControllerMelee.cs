/*
 * Drives a melee enemy through idle, chase and stagger states on a NavMeshAgent. FixedUpdate
 * refreshes inFov with a raycast and a view-angle test. Update uses that result to leave idle,
 * runs per-frame timers for the attack cooldown, stagger lockout and sight expansion, and sets
 * Animator bools for the current state. Other components call stagger() on a hit and
 * alertToSound() on a noise; the latter turns an idle enemy toward where the player was and
 * briefly widens its sight radius. Attacks fire an Animator trigger and mark Attacking for
 * attackLength, with the attack sound slightly delayed and stopped if hp has dropped to zero.
 */
using System.Collections;
using UnityEngine;

public class EnemyControllerMelee : MonoBehaviour
{
    public enum EnemyStates
    {
        //this is where we define our states
        idle,
        chase,
        stagger
    }

    /// <summary>
    /// Start and the idle case switch it to chase when needPlayerInFov is false, whatever it was
    /// set to.
    /// </summary>
    public EnemyStates state;//This sets the default state the enemy is in

    /////////////////////
    ///////////////////// OTHERS
    private Transform player;
    /// <summary>
    /// Rotation taken at Start; after a sound-look ends, an idle enemy slerps back to it.
    /// </summary>
    private Quaternion startRot;
    private bool resetRot;
    /// <summary>
    /// Player position captured by alertToSound; the enemy faces this fixed point, not the moving
    /// player.
    /// </summary>
    private Vector3 playerPosStatic;
    /////////////////////
    private UnityEngine.AI.NavMeshAgent agent;
    private Animator Anim;
    /////////////////////
    private float distanceFromPlayer;
    /////////////////////
    private bool lookToSound;
    /// <summary>
    /// It is never set back to false, so after the first sighting noises no longer turn the enemy.
    /// </summary>
    private bool seenPlayer;
    private enemyHP hpScript;
    /////////////////////
    public GameObject screamTrigger;
    public Transform screamPoint;
    /////////////////////
    /////////////////////
    public float lookAtSoundTime = 1f;
    /////////////////////
    /////////////////////
    /////////////////////
    public float attackLength = 1f;
    public float attackRange = 5f;
    public float timeBtwAttack = 2f;
    [Header("Attack")]
    public bool Attacking;
    /// <summary>
    /// Counts down every frame except while staggering, even outside chase, so it can already be
    /// below zero when the player comes in range, and the first attack then happens at once; Start
    /// primes it to timeBtwAttack.
    /// </summary>
    private float currentTimeBtwAttack;
    public AudioSource attackSFX;
    public float alertSFXLength = 1f;
    public bool canPlayAttackSFX;
    public GameObject hitTrigger;
    public GameObject hitTriggerCrouch;
    /////////////////////
    /////////////////////
    [Header("Stagger")]
    public bool canBeStaggered = true;
    public bool staggering;
    private bool staggerAnimation;
    public float hitReactLength;
    private bool isHit;
    /// <summary>
    /// Lockout counter: stagger() sets it to maxStaggerTimer and Update lowers it each frame, so
    /// with the default of 3 a second stagger needs at least 3 seconds.
    /// </summary>
    public float staggerTimer;
    public float maxStaggerTimer = 3f;
    /////////////////////
    ///////////////////// SEE PLAYER
    /////////////////////
    [Header("FOV")]
    public bool needPlayerInFov = true;
    public float fovRadius = 10f;
    /// <summary>
    /// CheckFov compares it against the angle off the eye's forward, so it is a half-angle: 110
    /// accepts targets up to 110 degrees to either side.
    /// </summary>
    public float fovAngle = 110f;
    public float fovAngleDefault = 110f;
    /// <summary>
    /// Cooldown for sight expansion in alertToSound; it counts down in Update and is reset to
    /// nextExpandMaxTime on each expansion.
    /// </summary>
    private float timeToNextExpand;
    public float fullAwarenessRadius = 2.5f;
    private float nextExpandMaxTime = 3f;
    /////////////////////
    public LayerMask fovMask;
    public Transform eyePoint;
    /////////////////////
    public float searchShotTime = 3f; //this sets how long the alertToSound effects stay on the enemy
    public float fovRadiusShotExpandAmmount = 4f;
    /////////////////////
    /////////////////////
    public bool inFov;
    /////////////////////
    ///////////////////// SOUNDS
    /////////////////////
    [Header("Audio")]
    public bool canRoar = true;
    private AudioSource audioSource;
    public AudioClip[] audioClips;
    /////////////////////

    void Start()
    {
        player = PlayerManager.instance.player.transform;
        agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
        Anim = GetComponentInChildren<Animator>();
        audioSource = gameObject.GetComponent<AudioSource>();
        canRoar = true;
        currentTimeBtwAttack = timeBtwAttack;
        canPlayAttackSFX = false;
        startRot = transform.rotation;
        resetRot = false;
        seenPlayer = false;
        hpScript = GetComponent<enemyHP>();
        if (!needPlayerInFov)
        {
            //this lets the enemy not need to see the player first, they will chase them on sight right away instead
            seenPlayer = true;
            state = EnemyStates.chase;
        }
     }
    private void Update()
    {
        if (playerHealth.playerIsDead)
        {
            //if the player is dead, go back to idle
            state = EnemyStates.idle;
        }
        distanceFromPlayer = Vector3.Distance(player.position, transform.position);
        staggerTimer -= Time.deltaTime;

        timeToNextExpand -= Time.deltaTime;

        // A noise turns the enemy only before the first sighting; FacePlayerStatic aims at the
        // stored position.
        if (lookToSound && !seenPlayer)
        {
            FacePlayerStatic();
        }
        if (resetRot)
        {
            if (state == EnemyStates.idle)
            {
                // A t of deltaTime*8 covers about 13% of the remaining turn per frame at 60 fps,
                // and Unity's quaternion equality tolerates a tiny difference, so the check below
                // ends the reset; any other state cancels it.
                transform.rotation = Quaternion.Slerp(transform.rotation, startRot, Time.deltaTime * 8);

                if (transform.rotation == startRot)
                {
                    resetRot = false;
                }
            }
            else
            {
                resetRot = false;
            }

        }


        // Within fullAwarenessRadius the half-angle becomes 180, so the view test accepts every
        // direction, though the raycast still needs a clear line.
        if (distanceFromPlayer <= fullAwarenessRadius)
        {
            //if they are close the FOV angle will expand alot so they dont sneak up on the player
            fovAngle = 180;
        }
        else
        {
            fovAngle = fovAngleDefault;
        }

        //this is the main timer for the enemies firing cycle
        if (!staggering)
        {
            // Frozen while staggering, so a hit delays the next attack by the stagger time.
            currentTimeBtwAttack -= Time.deltaTime;
        }

        switch (state)
        {
            case EnemyStates.idle:
                if (!needPlayerInFov)
                {
                    seenPlayer = true;
                    state = EnemyStates.chase;
                }
                Anim.SetBool("isIdle", true);
                Anim.SetBool("isWalking", false);
                Anim.SetBool("isRunning", false);
                Anim.SetBool("isHitBool", false);
                agent.isStopped = true;
                if (inFov)
                {
                    if (!playerHealth.playerIsDead)
                    {
                        seenPlayer = true;
                        // When an idle enemy first spots a living player, the scream trigger
                        // appears at screamPoint for 0.1 s and the enemy switches to chase.
                        GameObject screamObj = Instantiate(screamTrigger, screamPoint.position, screamPoint.rotation);
                        Destroy(screamObj, 0.1f);
                        state = EnemyStates.chase; // if they were idle and they find the player go into attack mode
                    }
                }
                break;
            case EnemyStates.chase:
                agent.SetDestination(player.position); // the sets the nav mesh agent to go towards the player

                // If the agent is neither moving nor has a path, the animator bools keep their
                // last values.
                if (agent.velocity.magnitude > 0)
                {
                    Anim.SetBool("isIdle", false);
                    Anim.SetBool("isWalking", false);
                    Anim.SetBool("isRunning", true);
                    Anim.SetBool("isHitBool", false);
                }
                else if (agent.hasPath)
                {
                    Anim.SetBool("isIdle", true);
                    Anim.SetBool("isWalking", false);
                    Anim.SetBool("isRunning", false);
                    Anim.SetBool("isHitBool", false);
                }

                // Beyond attackRange the agent is released if idle or stagger had stopped it;
                // within range the enemy turns to the player and attacks once the cooldown has run
                // out, the player lives and inFov holds.
                if (distanceFromPlayer >= attackRange)
                {
                    agent.isStopped = false;
                }
                else
                {
                    FacePlayer();
                    if (currentTimeBtwAttack <= 0 && !playerHealth.playerIsDead && inFov == true)
                    {
                        Anim.SetTrigger("Attack");
                        Attacking = true;
                        StartCoroutine(waitToStopAttack());
                        StartCoroutine(waitToplayAttackSfx());
                        // With timeBtwAttack at 2, no further attack comes until 2 seconds of
                        // non-staggered time have passed.
                        currentTimeBtwAttack = timeBtwAttack;
                    }
                }
                break;
            case EnemyStates.stagger:
                // While staggering the enemy stays put with both hit triggers off; once
                // resetStaggerTimer clears staggering it goes straight to chase and counts as
                // having seen the player.
                FacePlayer();
                agent.isStopped = true;
                Attacking = false;
                Anim.SetBool("isIdle", true);
                Anim.SetBool("isWalking", false);
                Anim.SetBool("isRunning", false);
                hitTrigger.SetActive(false);
                hitTriggerCrouch.SetActive(false);
                Debug.Log("staggering");
                if (!staggering)
                {
                    Anim.SetBool("isHitBool", false);
                    agent.updateRotation = true;
                    seenPlayer = true;
                    state = EnemyStates.chase;
                }
                break;
        }
    }
    private void FacePlayer()
    {
        Vector3 lookDir = (player.position - transform.position).normalized;
        Quaternion lookRot = Quaternion.LookRotation(new Vector3(lookDir.x, 0, lookDir.z));
        transform.rotation = Quaternion.Slerp(transform.rotation, lookRot, Time.deltaTime * 8);
    }
    private void FacePlayerStatic()
    {
        Vector3 lookDir = (playerPosStatic - transform.position).normalized;
        Quaternion lookRot = Quaternion.LookRotation(new Vector3(lookDir.x, 0, lookDir.z));
        transform.rotation = Quaternion.Slerp(transform.rotation, lookRot, Time.deltaTime * 8);
    }
    public void stagger()
    {
        if (canBeStaggered && staggerTimer <= 0)
        {
            staggering = true;
            StopCoroutine("resetStaggerTimer");
            // Restarting resetStaggerTimer by name makes staggering last hitReactLength from this
            // hit.
            StartCoroutine("resetStaggerTimer");
            Anim.SetTrigger("isHit");
            state = EnemyStates.stagger;
            staggerTimer = maxStaggerTimer;
        }
    }
    public void alertToSound()
    {
        // Records where the player stood when the noise happened.
        playerPosStatic = player.transform.position;
        resetRot = false;
        if (state == EnemyStates.idle)
        {
            // With the defaults, fovRadius 10 becomes 40 and resetFovRadius divides by 4 after
            // searchShotTime (3 s). If both blocks run in one call, the first resets the cooldown,
            // so only one expansion happens.
            if (timeToNextExpand <= 0)
            {
                StartCoroutine(resetFovRadius());
                fovRadius *= fovRadiusShotExpandAmmount;
                timeToNextExpand = nextExpandMaxTime;
            }



            lookToSound = true;
            StopCoroutine("stopLookingToSound");
            StartCoroutine("stopLookingToSound");
        }

        // Whatever the state, a clear line to the player within four times fovRadius also expands
        // sight and starts the sound-look; fovMask decides which colliders block the ray.
        if (Physics.Raycast(eyePoint.position, (player.position - eyePoint.position), out RaycastHit hit, fovRadius * 4, fovMask))
        {
            if (hit.transform.tag == "Player")
            {
                if (timeToNextExpand <= 0)
                {
                    StartCoroutine(resetFovRadius());
                    fovRadius *= fovRadiusShotExpandAmmount;
                    timeToNextExpand = nextExpandMaxTime;
                }


                lookToSound = true;
                StopCoroutine("stopLookingToSound");
                StartCoroutine("stopLookingToSound");
            }
        }
    }
    IEnumerator waitToStopAttack()
    {
        Attacking = true;
        yield return new WaitForSeconds(attackLength);
        Attacking = false;
        // Picks run or idle animation from the distance Update last stored when the attack ends.
        if (distanceFromPlayer >= attackRange)
        {
            Anim.SetBool("isIdle", false);
            Anim.SetBool("isWalking", false);
            Anim.SetBool("isHitBool", false);
            Anim.SetBool("isRunning", true);
        }
        else
        {
            Anim.SetBool("isIdle", true);
            Anim.SetBool("isWalking", false);
            Anim.SetBool("isHitBool", false);
            Anim.SetBool("isRunning", false);
        }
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
        // Undoes exactly one multiplication from alertToSound, so overlapping expansions (10, 40,
        // 160) still return the radius to 10.
        fovRadius /= fovRadiusShotExpandAmmount;
    }
    IEnumerator resetStaggerTimer()
    {
        yield return new WaitForSeconds(hitReactLength);
        staggering = false;
    }
    IEnumerator waitToPlayAttackSFXBool()
    {
        yield return new WaitForSeconds(alertSFXLength);
        canPlayAttackSFX = true;
    }
    /////////////////////
    ///////////////////// PLAYER FOV
    /////////////////////
    public void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, fovRadius);
        // Rays at plus and minus fovAngle around transform.up match the half-angle CheckFov uses,
        // but they start at transform.position rather than eyePoint.
        Vector3 fovLine1 = Quaternion.AngleAxis(-fovAngle, transform.up) * transform.forward * fovRadius;
        Vector3 fovLine2 = Quaternion.AngleAxis(fovAngle, transform.up) * transform.forward * fovRadius;
        Gizmos.color = Color.yellow;
        Gizmos.DrawRay(transform.position, fovLine1);
        Gizmos.DrawRay(transform.position, fovLine2);
    }
    public void CheckFov(Transform target)
    {
        Vector3 directionToTarget = (target.position - eyePoint.position).normalized;
        // Flattens the direction so a height difference does not widen the measured angle;
        // Vector3.Angle does not need the vector re-normalized.
        directionToTarget.y *= 0;


        // The ray stops at the first collider in fovMask, so a masked wall between enemy and
        // player gives a non-Player hit and inFov false.
        if (Physics.Raycast(eyePoint.position, (target.position - eyePoint.position), out RaycastHit hit, fovRadius, fovMask))
        {

            if (hit.transform.tag == "Player")
            {
                float angle = Vector3.Angle(eyePoint.forward, directionToTarget);
                if (angle <= fovAngle)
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
        else
        {
            inFov = false;
        }
    }
    /////////////////////
    ///////////////////// AUDIO 
    /////////////////////
    IEnumerator waitToplayAttackSfx()
    {
        yield return new WaitForSeconds(waitToplayAttackSfxLenght);
        // hp is checked after the short delay, so an enemy killed mid-swing stays silent.
        if (hpScript.hp > 0)
        {
            attackSFX.Play();
        }
        else
        {
            attackSFX.Stop();
        }
    }
    public float waitToplayAttackSfxLenght = 0.1f;
    /////////////////////
    void FixedUpdate()
    {
        /////////////////////
        ///////////////////// FOV
        /////////////////////
        CheckFov(player);
    }
}
