/*
 * Switches an enemy between an animated living body and a physics ragdoll: Start freezes every
 * child rigidbody and turns off child colliders apart from the hit, alive-body, alive-head and
 * Enemy tagged ones, while die hands the body to physics and swaps alive-body colliders for Corpse
 * and corpseChest ones.
 */
using UnityEngine;

public class activeRagdoll : MonoBehaviour
{
    //initially turns off ragdoll from simple switch

    public bool openHand;

    /// <summary>
    /// Only used in die, and only when openHand is true.
    /// </summary>
    public Transform fingerBone;

    void Start()
    {
        Rigidbody[] rigiBodies = GetComponentsInChildren<Rigidbody>();

        foreach (Rigidbody rb in rigiBodies)
        {
            rb.isKinematic = true;
        }
        Collider[] colliders = GetComponentsInChildren<Collider>();
        foreach (Collider c in colliders)
        {
            if (c.tag != "EnemyHitTrigger" && c.tag != "EnemyColliderAlive" && c.tag != "EnemyColliderAliveHead" && c.tag != "Enemy")
            {
                c.enabled = false;
            }
            // Forces alive-body colliders on even if they start disabled; the other kept tags stay
            // as they were.
            if (c.tag == "EnemyColliderAlive")
            {
                c.enabled = true;
            }
        }
    }

    public void die()
    {
        // simple death, expands current death system
        GetComponentInChildren<Animator>().enabled = false;

        // holding object frozen into rotation
        if (openHand == true)
        {
            fingerBone.localRotation = Quaternion.Euler(0.046f, 0f, -26.815f);
        }
        Rigidbody[] rigiBodies = GetComponentsInChildren<Rigidbody>();

        //death of unity ragdoll
        foreach (Rigidbody rb in rigiBodies)
        {
            // With kinematic off, gravity and hit forces now move the bones.
            rb.isKinematic = false;
        }

        // toggles on specific colliders to eliminiate other parts of ragdoll interfering with game
        Collider[] colliders = GetComponentsInChildren<Collider>();
        foreach (Collider c in colliders)
        {
            if (c.tag != "EnemyHitTrigger" && c.tag != "EnemyColliderAlive" && c.tag != "EnemyColliderAliveHead" && c.tag != "Enemy")
            {
                c.enabled = false;
            }
            // Alive-body colliders go off at death, so shots land on the corpse colliders turned
            // on next, while hit, head and Enemy tagged colliders keep their state.
            if (c.tag == "EnemyColliderAlive")
            {
                c.enabled = false;
            }
            if (c.tag == "Corpse" || c.tag == "corpseChest")
            {
                c.enabled = true;
            }
        }
    }
}
