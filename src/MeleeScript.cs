using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Melee weapon that hits with a short sphere cast from the camera after a delay, so the hit lands
/// partway through the swing animation.
/// </summary>
public class MeleeScript : MonoBehaviour
{
    // damge amount
    public float damage = 10f;
    /// <summary>
    /// damage is reset to normalDamage on every swing; powerDamage is never read here.
    /// </summary>
    public float normalDamage = 10f;
    public float powerDamage = 20f;

    // range of bullet
    public float range = 100f;

    // wait before checking for raycast
    public float hitWaitTime = 0.2f;

    // range of decal to stick if it hits flat surface
    public float decalRange = 5f;

    // force to add to object when gunshot hits
    public float rbHitForce = 30f;

    // fire rate of weapon
    public float fireRate = 30f;

    // animator component
    private Animator Anim;

    // connected to "shotgun" anim
    public Animator shakeAnim;

    // sound made when fired
    public AudioSource ShootSFX;

    // blood splatter hit object
    public GameObject bloodEffect;

    // blood splatter corpse
    public GameObject bloodEffectCorpse;

    // decals that can be sticked to walls and such
    public List<GameObject> bloodDecal = new List<GameObject>();

    // main camera
    public Camera mainCam;

    // extra effects for bullet impact
    public GameObject sparkhit;

    // checks if player can shoot
    public static bool canShoot;

    // layermask so player can't shoot player objects
    public LayerMask gunMask;

    // layermask for blooddecals
    public LayerMask bloodMask;

    // combination of firerate and waiting for shoot at beginning
    private float nextShotTime;

    // item switching script from player
    private itemSwitching itemSwitchingScript;

    void Start()
    {

        // animator
        Anim = GetComponent<Animator>();

        // item switching script
        itemSwitchingScript = PlayerManager.instance.itemSwitchingScript;
    }

    void OnEnable()
    {
        // stops player from instantly shooting when object enabled
        canShoot = false;
        // canShoot is static, so re-enabling this weapon also blocks the pistol's shared-looking
        // flag pattern until waitToShoot sets it back.
        StartCoroutine("waitToShoot");
    }

    void Update()
    {
        // if interacting disables item
        if (PlayerManager.isInteracting)
        {
            return;
        }

        // when mouse is clicked and if its time to fire, player can shoot and not paused, can shoot
        if (Input.GetButton("Fire1") && Time.time >= nextShotTime && canShoot == true && Pause.isPaused == false)
        {
            // starts shooting and sound effect
            StartCoroutine("shoot");
            StartCoroutine("slashSfx");

            // game animations
            Anim.SetTrigger("Attack01");

            // ready for next shot depending on fire rate
            nextShotTime = Time.time + .95f / fireRate;

            // makes sure damage is normal
            damage = normalDamage;
        }
    }

    IEnumerator waitToShoot()
    {
        // Delay after enabling stops the click that switched weapons from also swinging.
        yield return new WaitForSeconds(.19f);
        canShoot = true;
    }

    // delays the shot sound effect
    IEnumerator slashSfx()
    {
        yield return new WaitForSeconds(.1f);
        ShootSFX.Play();
    }

    IEnumerator shoot()
    {
        // wait before shooting raycast
        yield return new WaitForSeconds(hitWaitTime);
        // Raycast runs hitWaitTime (0.2 s by default) after the click, so what counts is where the
        // camera points then, not at the click.
        shootRaycast();
        shakeAnim.SetTrigger("axeShake");
    }

    // raycast (similar to a bullet for shooting)
    void shootRaycast()
    {
        // raycast
        RaycastHit hit;
        // A 0.25 radius sphere makes melee hits more forgiving than a thin ray.
        if (Physics.SphereCast(mainCam.transform.position, 0.25f, mainCam.transform.forward, out hit, range, gunMask))
        {
            //damage system
            objectHP objHealth = hit.transform.GetComponent<objectHP>();
            if (objHealth != null)
            {
                objHealth.dealDamage(damage);
            }

            // more damage system
            enemyHP enemyHealth = hit.transform.GetComponentInParent<enemyHP>();
            if (enemyHealth != null)
            {
                enemyHealth.dealDamage(damage, hit.collider.gameObject);
            }

            // force on what it hits
            if (hit.rigidbody != null)
            {
                hit.rigidbody.AddForce(-hit.normal * rbHitForce);
            }

            if (hit.transform.CompareTag("EnemyColliderAlive") || hit.transform.CompareTag("EnemyColliderAliveHead") || hit.transform.CompareTag("Corpse") || hit.transform.CompareTag("corpseChest"))
            {
                if (hit.transform.CompareTag("EnemyColliderAlive") || hit.transform.CompareTag("EnemyColliderAliveHead"))
                {
                    GameObject g = Instantiate(bloodEffect, hit.point, Quaternion.LookRotation(hit.normal));
                    // The bloodEffect prefab must carry followObject or this throws.
                    g.GetComponent<followObject>().follow = hit.collider.transform;
                    Destroy(g, 2f);
                }
                else
                {
                    Destroy(Instantiate(bloodEffectCorpse, hit.point, Quaternion.LookRotation(hit.normal)), 2f);
                }

                RaycastHit decalRayHit;
                // Second ray continues past the hit along the view direction to find a surface
                // behind the target for a decal.
                if (Physics.Raycast(hit.point, mainCam.transform.forward, out decalRayHit, decalRange, bloodMask))
                {
                    // bloodDecal must not be empty; Random.Range(0, 0) returns 0 and the index
                    // would be out of range.
                    Instantiate(bloodDecal[UnityEngine.Random.Range(0, bloodDecal.Count)], decalRayHit.point, Quaternion.LookRotation(decalRayHit.normal));
                }
            }
        }
    }
}
