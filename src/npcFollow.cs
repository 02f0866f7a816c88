/*
 * Makes an NPC walk after the player on a NavMeshAgent while followPlayer is set, and otherwise
 * keep it in its normal idle pose. Stopping and restarting use different distances, so the NPC
 * does not flicker between walking and standing at the edge of range.
 */
using UnityEngine;
using UnityEngine.AI;

public class npcFollow : MonoBehaviour
{
    private Transform player;
    private UnityEngine.AI.NavMeshAgent agent;
    private Animator Anim;
    private float distanceFromPlayer;
    public bool followPlayer;
    public AnimatorOverrideController animOverrideController;

    void Start()
    {
        player = PlayerManager.instance.player.transform;
        agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
        Anim = GetComponentInChildren<Animator>();
        if (animOverrideController != null)
        {
            Anim.runtimeAnimatorController = animOverrideController;
        }
    }

    void Update()
    {
        distanceFromPlayer = Vector3.Distance(player.position, transform.position);
        if (followPlayer)
        {
            // Example with stoppingDistance 1: it stops at 2.5 or closer and restarts beyond 3.
            // Between 2.5 and 3 neither branch runs, and the previous state and animation carry
            // on.
            if (distanceFromPlayer <= (agent.stoppingDistance + 1.5f))
            {
                agent.isStopped = true;
                Anim.SetBool("isIdle", false);
                Anim.SetBool("idleNormal", true);
                Anim.SetBool("isWalking", false);
                Anim.SetBool("isRunning", false);
                FacePlayer();
            }
            if (distanceFromPlayer > (agent.stoppingDistance + 2f))
                {
                    // The destination is refreshed every frame while out of range, so the agent
                    // keeps tracking a moving player.
                    agent.SetDestination(player.position);
                    agent.isStopped = false;

                    Anim.SetBool("isIdle", false);
                    Anim.SetBool("idleNormal", false);
                    Anim.SetBool("isWalking", true);
                    Anim.SetBool("isRunning", false);
                }   
        }
        else
        {
            // Only the animation changes here; the agent's stopped state is left as it was.
            Anim.SetBool("isIdle", false);
            Anim.SetBool("idleNormal", true);
            Anim.SetBool("isWalking", false);
            Anim.SetBool("isRunning", false);
        }
        
    }
    /// <summary>
    /// Turns only around the vertical axis and eases toward the player each frame at a rate of
    /// deltaTime*8.
    /// </summary>
    void FacePlayer()
    {
        Vector3 direction = (player.position - transform.position).normalized;
        Quaternion lookRot = Quaternion.LookRotation(new Vector3(direction.x, 0f, direction.z));
        transform.rotation = Quaternion.Slerp(transform.rotation, lookRot, Time.deltaTime * 8f);
    }
}
