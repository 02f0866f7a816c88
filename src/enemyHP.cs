/*
 * Tracks an enemy's health and, on the hit that takes it to zero or below, runs a one-time death
 * sequence. dealDamage is the entry point: it subtracts damage, records whether the head was hit
 * and alerts the melee controller, then calls Dead once hp reaches zero. Dead turns off the
 * controller, NavMeshAgent and capsule, hands the body to activeRagdoll and pushes tagged parts
 * along the player's facing. The optional waitToNextLevel coroutine fades out and loads the next
 * scene. Shared references come from PlayerManager.instance in Start, so that instance must be set
 * before this Start runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class enemyHP : MonoBehaviour
{
    private Transform player;

    private EnemyControllerMelee enemyControllerScript;

    /// <summary>
    /// Set true inside Dead's collider loop; Dead checks it so later hits on the body don't repeat
    /// the death sequence.
    /// </summary>
    public bool dead;
    public bool headLastHit;
    public float hp = 50f;
    public float waitTime = 2.5f;


    public CapsuleCollider capsuleCollider;

    public bool deactivateObj = false;
    public GameObject objToDeactivate;

    public Animator Anim;

    public AudioSource muffledScreamSfx;

    public GameObject screamTrigger;
    public Transform screamPoint;
    private npcCount npcCountScript;
    private audioManager audioManagerScript;
    public bool nextLevelOnDeath;
    public GameObject fadeOut;

    public GameObject crouchHitTrigger;

    [Header("Audio")]
    public AudioSource audioSource;
    public AudioClip[] audioClips;

    public AudioSource whisper;
    public bool Whispers = true;

    public bool dropWeapon;
    public GameObject enemyWeaponObj;
    public GameObject weaponDropObj;
    public Transform dropPoint;

    private enemyCount enemyCountScript;

    public bool fadeAudioOnDeath;
    public AudioSource audiosource;
    public float volume;
    public float fadeTime;
    public float waitToFade;

    void Start()
    {
        player = PlayerManager.instance.player.transform;
        npcCountScript = PlayerManager.instance.npcCountScript;
        audioManagerScript = PlayerManager.instance.audioManagerScript;
        enemyControllerScript = GetComponent<EnemyControllerMelee>();
        enemyCountScript = PlayerManager.instance.enemyCountScript;
        dead = false;
    }

    public void dealDamage(float damageAmount, GameObject bodypart)
    {
        // Damage is applied before the tag check, so a killing blow still records headLastHit.
        // Example: hp 50 with two hits of 30 gives 20, then -10, which reaches Dead.
        hp -= damageAmount;
        if (bodypart.tag == "EnemyColliderAliveHead")
        {
            headLastHit = true;
        } 
        else
        {
            headLastHit = false;
        }
        // Null when this object has no EnemyControllerMelee, in which case the alert is skipped.
        if (enemyControllerScript != null)
        {
            enemyControllerScript.alertToSound();
        }

        // Every hit at or below zero reaches here, including hits after death; the dead check
        // inside Dead stops the sequence from running twice.
        if (hp <= 0)
        {
            if (deactivateObj)
            {
                objToDeactivate.SetActive(false);
            }
            Dead();
        }
    }

    private void Dead()
    {
        if (!dead)
        {
            if(fadeAudioOnDeath)
            {
                // Started on this component, so the fade coroutine stops if this object is
                // disabled or destroyed.
                StartCoroutine(audioManagerScript.fade(audiosource, fadeTime, volume, waitToFade));
            }
            if (Whispers)
            {
                whisper.Stop();
            }
            if(enemyCountScript != null)
            {
                // Decremented once per enemy because of the dead guard above.
                enemyCountScript.count--;
            }
            crouchHitTrigger.SetActive(false);
            if (dropWeapon)
            {
                Destroy(enemyWeaponObj);
                Instantiate(weaponDropObj, dropPoint.position, dropPoint.rotation);
            }
            if (nextLevelOnDeath)
            {
                // Started by name, so renaming waitToNextLevel breaks this call without a compile
                // error.
                StartCoroutine("waitToNextLevel");
            }

            // Spawn enemy screaming trigger
            GameObject enemyScreamSpawn = Instantiate(screamTrigger, screamPoint.position, Quaternion.identity);
            // The scream trigger exists for half a second only.
            Destroy(enemyScreamSpawn, 0.5f);

            activeRagdoll activeRagdollScript = GetComponent<activeRagdoll>();
            // Controller and agent are switched off before the ragdoll takes over so they stop
            // driving the transform. A villager has no controller.
            if (enemyControllerScript != null) enemyControllerScript.enabled = false;
            gameObject.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
            capsuleCollider.enabled = false;
            activeRagdollScript.die();

            // Covers colliders on this object and its children. Only a collider whose own
            // Rigidbody is tagged Corpse or corpseChest is pushed along the player's forward
            // direction, the chest twice as hard (500 against 250), and each also gets a downward
            // 50.
            foreach(Collider c in this.gameObject.GetComponentsInChildren<Collider>())
            {
                Rigidbody rb = c.GetComponent<Rigidbody>();
                if (rb != null && rb.tag == "Corpse")
                {
                    rb.AddForce(player.transform.forward * 250f);
                    rb.AddForce(Vector3.up * -50f);
                }
                if (rb != null && rb.tag == "corpseChest")
                {
                    rb.AddForce(player.transform.forward * 500f);
                    rb.AddForce(Vector3.up * -50f);
                }
                dead = true;

            }
        }

    }

    IEnumerator waitToNextLevel()
    {
        // Waits waitTime (2.5 s by default), shows the fade-out object, fades the NPCs over 1 s,
        // then 2 s later loads the scene one build index past the current one, so build order
        // decides the next level.
        yield return new WaitForSeconds(waitTime);
        fadeOut.SetActive(true);
        npcCountScript.fadeOutAll(1f);
        yield return new WaitForSeconds(2f);
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
}
