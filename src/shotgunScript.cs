/*
 * Fires a hitscan shotgun. Each shot uses one loaded shell and casts six spread rays from the main
 * camera. Each ray damages objectHP or enemyHP components it hits, pushes rigidbodies, and spawns
 * blood, decals, bullet holes or sparks depending on the hit object's tag. Update allows a shot
 * only when the player is not interacting, the equip delay is over, no reload is running, the fire
 * rate allows it, canShoot is set and the game is not paused. Loaded and reserve ammo are static,
 * and Start takes them from saveLoadStats except on the first level or while debugging.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class shotgunScript : MonoBehaviour
{
    /// <summary>
    /// Static, so every shotgun instance shares it: unequip and OnEnable on one instance affect all
    /// of them.
    /// </summary>
    public static bool canShoot = true;

    public float damage = 10f;
    public float headShotMultiplier = 4f;
    public float range = 100f;
    public float decalRange = 5f;
    public float rbHitForce = 30f;
    private float nextShotTime;
    /// <summary>
    /// Shots per second. A value of 3 gives a gap of about 0.33 seconds through nextShotTime.
    /// </summary>
    public float fireRate = 3f;
    public float maxSpread = 1f;

    /// <summary>
    /// Shells per clip. maxAmmo caps the reserve AmmoCount each frame in Update.
    /// </summary>
    public static int clipCapacityAmmo = 3;
    public static int AmmoCount = 0;
    public static int maxAmmo = 125;

    public List<GameObject> bloodDecal = new List<GameObject>();

    private Animator Anim;
    public Animator shakeAnim;
    public AudioSource ShootSFX, reloadSFX;
    public GameObject bloodEffect;
    public GameObject bloodEffectCorpse;
    public GameObject muzzleFlash;
    public Camera mainCam;
    public GameObject sparkhit;
    public GameObject BulletHole;
    public LayerMask gunMask;
    public LayerMask bloodMask;

    /// <summary>
    /// Holds the running notJustEquipped coroutine so that re-enabling can stop it before starting
    /// a new one.
    /// </summary>
    IEnumerator coroutine;

    controllerMovement controller;
    itemSwitching itemSwitchingScript;

    public bool justEquipped = true;
    public static int LoadedAmmo;

    private bool currentlyReloading;
    public float reloadLength = 1f;

    public bool isFirstLevel;

    // Start is called before the first frame update
    void Start() {

        Anim = GetComponent<Animator>();
        controller = PlayerManager.instance.controllerScript;
        itemSwitchingScript = PlayerManager.instance.itemSwitchingScript;

        if (isFirstLevel || PlayerManager.debugging) {
            // A fresh start fills the clip but leaves the reserve at its current static value.
            LoadedAmmo = clipCapacityAmmo;
        } else {
            LoadedAmmo = saveLoadStats.loadedAmmoCount;
            AmmoCount = saveLoadStats.storedAmmoCount;
        }
    }
    /// <summary>
    /// Coroutines stop when the object is disabled, so a reload cut short would leave
    /// currentlyReloading true. Each equip therefore clears it, then blocks firing for 0.19 seconds
    /// through canShoot and all input for 0.3 seconds through justEquipped.
    /// </summary>
    private void OnEnable() {
        currentlyReloading = false;
        canShoot = false;
        StartCoroutine("waitToShoot");
        justEquipped = true;
        if (coroutine != null) {
            StopCoroutine(coroutine);
        }
        coroutine = notJustEquipped();
        StartCoroutine(coroutine);
    }

    void Update()
    {
        if (PlayerManager.isInteracting) {
            return;
        }

        // Clamps the reserve after anything has pushed it past maxAmmo.
        if (AmmoCount >= maxAmmo) {
            AmmoCount = maxAmmo;
        }

        if (justEquipped) {
            return;
        }

        if (currentlyReloading) {
            return;
        }

        // An empty clip reloads automatically whenever the reserve has shells, without pressing R.
        if (LoadedAmmo <= 0 && AmmoCount > 0) {
            StartCoroutine(Reload());
            return;
        }

        if (Input.GetKeyDown(KeyCode.R) && LoadedAmmo < clipCapacityAmmo && AmmoCount > 0 && !PlayerManager.isInteracting) {
            StartCoroutine(Reload());
            return;
        }

        if (Input.GetButton("Fire1") && Time.time >= nextShotTime && canShoot && LoadedAmmo > 0 && !Pause.isPaused && !PlayerManager.isInteracting)
        {
            // Example: at fireRate 3, the next shot is allowed 0.333 seconds later.
            nextShotTime = Time.time + 1f / fireRate;
            LoadedAmmo -= 1;
            muzzleFlash.SetActive(true);
            StartCoroutine("disableMuzzleFlash");
            Anim.SetTrigger("Attack");
            shakeAnim.SetTrigger("shotgunShake");
            ShootSFX.Play();
            // Each of the six rays deals full damage on its own. At damage 10, a shell can deal up
            // to 60 if every ray hits.
            shootRaycast();
            shootRaycast();
            shootRaycast();
            shootRaycast();
            shootRaycast();
            shootRaycast();
        }
    }

    IEnumerator Reload() {
        currentlyReloading = true;
        reloadSFX.Play();
        Anim.SetBool("Reloading", true);

        // The Reloading flag clears 0.25 seconds before the ammo transfer, so the whole wait still
        // totals reloadLength.
        yield return new WaitForSeconds(reloadLength-0.25f);
        Anim.SetBool("Reloading", false);
        yield return new WaitForSeconds(0.25f);


        // An empty clip takes a full clip, or the whole reserve if it holds less. Example: with a
        // reserve of 2 and a capacity of 3, the clip ends at 2 and the reserve at 0.
        if (LoadedAmmo <= 0) {
            if (AmmoCount >= clipCapacityAmmo) {
                LoadedAmmo = clipCapacityAmmo;
                AmmoCount = AmmoCount - clipCapacityAmmo;
            }
            else {
                LoadedAmmo = AmmoCount;
                AmmoCount = AmmoCount - LoadedAmmo;

            }
        }
        // This branch also runs right after the empty case. A clip filled there needs 0 and stays
        // unchanged. Example for a partial clip: with 1 loaded and a reserve of 5, it takes 2,
        // leaving 3 loaded and 2 in reserve.
        if (LoadedAmmo > 0) {
            int AmmoNeededToFillClip = clipCapacityAmmo - LoadedAmmo;
            if (AmmoCount >= AmmoNeededToFillClip) {
                LoadedAmmo = clipCapacityAmmo;
                AmmoCount = AmmoCount- AmmoNeededToFillClip;
            }
            else {
                int tempAmmoCount = AmmoCount;
                LoadedAmmo = LoadedAmmo + AmmoCount;
                AmmoCount = AmmoCount - tempAmmoCount;

            }
        }

        currentlyReloading = false;
    }
    IEnumerator notJustEquipped() {

        yield return new WaitForSeconds(0.3f);
        justEquipped = false;
    }
    IEnumerator waitToShoot() {
        yield return new WaitForSeconds(0.19f);
        canShoot = true;
    }

    void shootRaycast()
    {
        RaycastHit hit;
        // insideUnitCircle gives a 2D point with z at 0, scaled by maxSpread.
        Vector3 randomAmmount = Random.insideUnitCircle * maxSpread;
        // The offset is added to a forward vector of length range, so the tilt stays small. A
        // 1-unit offset at range 100 turns the ray by about 0.57 degrees.
        Quaternion spread = Quaternion.LookRotation(Vector3.forward * range + randomAmmount);
        // Rotates the tilted forward direction into camera space.
        Vector3 direction = mainCam.transform.rotation * spread * Vector3.forward;

        if (Physics.Raycast(mainCam.transform.position, direction, out hit, range, gunMask))
        {
            objectHP objectHealthScript = hit.transform.GetComponent<objectHP>();
            // Enemy health is looked up in parent objects, so hits on child limb or head colliders
            // reach the enemy's enemyHP.
            enemyHP enemyHealthScript = hit.transform.GetComponentInParent<enemyHP>();

            if (objectHealthScript != null)
            {
                objectHealthScript.dealDamage(damage);
            }
            if (enemyHealthScript != null)
            {
                // Head colliders take damage multiplied by headShotMultiplier, which gives 40 with
                // the defaults.
                if (hit.transform.tag != "EnemyColliderAliveHead")
                {
                    enemyHealthScript.dealDamage(damage, hit.collider.gameObject);
                }
                else {
                    enemyHealthScript.dealDamage(damage * headShotMultiplier, hit.collider.gameObject);
                }
            }
            if (hit.rigidbody != null)
            {
                // Pushes the body into the surface, opposite to its normal.
                hit.rigidbody.AddForce(-hit.normal * rbHitForce);
            }

            if (hit.transform.CompareTag("EnemyColliderAlive") || hit.transform.CompareTag("EnemyColliderAliveHead") || hit.transform.CompareTag("Corpse") || hit.transform.CompareTag("corpseChest"))
            {
                if (hit.transform.CompareTag("EnemyColliderAlive") || hit.transform.CompareTag("EnemyColliderAliveHead"))
                {
                    GameObject GO = Instantiate(bloodEffect, hit.point, Quaternion.LookRotation(hit.normal));
                    // The blood on a live enemy follows the hit collider so it moves with the
                    // body. Both kinds of blood effect are destroyed after 2 seconds.
                    GO.GetComponent<followObject>().follow = hit.collider.transform;
                    Destroy(GO, 2.0f);
                }
                else
                {
                    Destroy(Instantiate(bloodEffectCorpse, hit.point, Quaternion.LookRotation(hit.normal)), 2.0f);
                }
                RaycastHit decalHit;
                // A second short ray continues past the hit along the shot direction, up to
                // decalRange. It places a random decal from bloodDecal on the bloodMask surface
                // behind the target.
                if (Physics.Raycast(hit.point, direction, out decalHit, decalRange, bloodMask))
                {
                    Instantiate(bloodDecal[Random.Range(0, bloodDecal.Count)], decalHit.point, Quaternion.LookRotation(decalHit.normal));
                }
            }
            else if (hit.transform.tag != "EnemyColliderAlive" && hit.transform.tag != "EnemyColliderAliveHead" && hit.transform.tag != "Corpse" && hit.transform.tag != "corpseChest")
            {
                // Only staticObj surfaces get a bullet hole, and it is never destroyed. Any other
                // tag gets a spark effect that is removed after 2 seconds.
                if (hit.transform.tag == "staticObj")
                {
                    Instantiate(BulletHole, hit.point, Quaternion.LookRotation(hit.normal));
                }
                if (hit.transform.tag != "EnemyColliderAlive" && hit.transform.tag != "EnemyColliderAliveHead" && hit.transform.tag != "Corpse" && hit.transform.tag != "corpseChest" && hit.transform.tag != "staticObj")
                {
                    Destroy(Instantiate(sparkhit, hit.point, Quaternion.LookRotation(hit.normal)), 2.0f);
                }
            }
        }
    }
    IEnumerator disableMuzzleFlash()
    {
        yield return new WaitForSeconds(0.05f);
        muzzleFlash.SetActive(false);
    }
    /// <summary>
    /// Only blocks firing. OnEnable restores canShoot on the next equip.
    /// </summary>
    public void unequip() {
        canShoot = false;
    }
}
