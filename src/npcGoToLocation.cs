/*
 * Sends an NPC to the goTo point when goToLocation is called. Once it is within stoppingDistance +
 * 1 of goTo, Update activates activateObj and destroys the NPC's GameObject.
 */
using UnityEngine;

public class npcGoToLocation : MonoBehaviour
{
    private Transform player;
    private UnityEngine.AI.NavMeshAgent agent;
    private Animator Anim;
    public AnimatorOverrideController animOverrideController;
    public Transform goTo;
    public GameObject activateObj;

    void Start()
    {
        player = PlayerManager.instance.player.transform;
        agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
        Anim = GetComponentInChildren<Animator>();
        if (animOverrideController != null)
        {
            Anim.runtimeAnimatorController = animOverrideController;
        }
        Anim.SetBool("isIdle", false);
        Anim.SetBool("idleNormal", true);
        Anim.SetBool("isWalking", false);
        Anim.SetBool("isRunning", false);
    }

    void Update()
    {
        // This is checked every frame whether or not goToLocation was called, so an NPC that
        // starts within range triggers on its first Update.
        if (Vector3.Distance(transform.position, goTo.position) <= (agent.stoppingDistance + 1f))
        {
            activateObj.SetActive(true);
            Destroy(this.gameObject);
        }
    }

    public void goToLocation() {

        agent.SetDestination(goTo.position);
        agent.isStopped = false;
        Anim.SetBool("isIdle", false);
        Anim.SetBool("idleNormal", false);
        Anim.SetBool("isWalking", true);
        Anim.SetBool("isRunning", false);
    }
}
