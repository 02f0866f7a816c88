using UnityEngine;
using UnityEngine.AI;

// script of animals, some are basic and some called back from another script
// axe enemy is overall is different so has different script
// animals scream at once (not multiple seperate times)
public class animalAi : MonoBehaviour
{
    // fields for fov and chase
    public float fovRadius = 10f;
    public float fovAngle = 110f;
    public float fullAwarenessRadius = 2.5f;
    /// <summary>
    /// fovRadiusShotExpandAmmount and fullAwarenessRadius are not used by the shown code.
    /// </summary>
    public float fovRadiusShotExpandAmmount = 4f;

    // player referace
    private Transform player;

    // navAgent
    private NavMeshAgent agent;

    // animator
    private Animator Anim;

    // checks how far enemy is from destination
    private float distanceFromFleePoint;

    // enums
    public enum EnemyStates
    {
        idle,
        flee
    }
    public EnemyStates state;

    // point animals run to to complete level -
    [Header("Flee")]
    public Transform fleePoint;

    // checks if player is in aggro range
    [Header("FOV")]
    public LayerMask fovMask;
    public Transform eyePoint;
    public bool inFov;

    // audio source component
    AudioSource source;

    // all audio clips in animal
    public AudioClip[] clips;

    // checks if animal has roared (so does not roar multiple timnes)
    [Header("Audio")]
    public bool canRoar = true;

    void Start()
    {
        // gets references
        player = PlayerManager.instance.player.transform;
        Anim = GetComponentInChildren<Animator>();
        agent = GetComponent<NavMeshAgent>();
        source = this.gameObject.GetComponent<AudioSource>();

        // sets bool to true as its every animals first time
        canRoar = true;
    }

    void Update()
    {
        // determines distance from destination
        distanceFromFleePoint = Vector3.Distance(transform.position, fleePoint.position);

        // disables animal when reaches feet points (if fleepoint has prob moved a lot, sometimes this wont work as range has been created to see if it works.)
        if (distanceFromFleePoint <= 3f)
        {
            gameObject.SetActive(false);
        }
        else
        {

            // if can see player run
            if (inFov)
            {
                // Nothing sets state back to idle, so once fleeing the animal keeps running even
                // after losing sight of the player.
                state = EnemyStates.flee;
            }

            // animation and navagent behaviour according to enemystates
            switch (state)
            {

                // bear standing and not moving
                case EnemyStates.idle:

                    agent.isStopped = true;
                    Anim.SetBool("isIdle", true);
                    Anim.SetBool("isWalking", false);
                    Anim.SetBool("isRunning", false);
                    break;

                // animal runs to feet (decide when animal stops later)
                case EnemyStates.flee:
                    agent.SetDestination(fleePoint.position);
                    agent.isStopped = false;

                    Anim.SetBool("isIdle", false);
                    Anim.SetBool("isWalking", false);
                    Anim.SetBool("isRunning", true);

                    // if can roar, then roars (this bool stops it screaming more than once)
                    if (canRoar)
                    {
                        // fins a random sound to play
                        int r = UnityEngine.Random.Range(0, clips.Length);
                        source.clip = clips[r];

                        // plays the sound
                        source.PlayOneShot(source.clip);
                        canRoar = false;
                    }
                    break;
            }
        }
    }

    // simple function that checks if shot (not necesarily being used atm)
    public void hasBeenShot()
    {
        if (state == EnemyStates.idle)
        {
            state = EnemyStates.flee;
        }
    }


    // gets triggered by alert objects
    public void alertToSound()
    {
        if (state == EnemyStates.idle)
        {
            state = EnemyStates.flee;
        }
    }

    public void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, fovRadius);

        // Gizmo shows fovAngle to each side, matching the check in CheckFov that compares against
        // the full fovAngle.
        Vector3 leftBoundary = Quaternion.AngleAxis(-fovAngle, transform.up) * transform.forward * fovRadius;
        Vector3 rightBoundary = Quaternion.AngleAxis(fovAngle, transform.up) * transform.forward * fovRadius;

        Gizmos.color = Color.yellow;
        Gizmos.DrawRay(transform.position, leftBoundary);
        Gizmos.DrawRay(transform.position, rightBoundary);
    }

    public void CheckFov(Transform target)
    {
        // creates a direction vector from enemy position to player position
        Vector3 directionToTarget = (target.position - eyePoint.position).normalized;

        // these lines are for focusing on the Y axis only because if not will cause a bug that doesn't update if enemy is to the side
        directionToTarget.y *= 0f;

        // does a raycast to detect if player is in range
        RaycastHit hit;
        // The ray uses the unflattened direction, so walls and height still block sight up to
        // fovRadius.
        if (Physics.Raycast(eyePoint.position, target.position - eyePoint.position, out hit, fovRadius, fovMask))
        {
            // if angle is close enough to the player "see" player
            float angle = Vector3.Angle(eyePoint.forward, directionToTarget);
            // Only a direct hit on the Player-tagged collider counts; anything in between on
            // fovMask blocks sight.
            if (hit.transform.tag == "Player" && angle <= fovAngle)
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

    private void FixedUpdate()
    {
        CheckFov(player);
    }


}
