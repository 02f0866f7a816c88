using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pistol with a magazine; ammo fields are static so the bank and magazine persist across weapon
/// switches and are readable by the HUD.
/// </summary>
public class PistolScript : MonoBehaviour
{
    // damge amount
    public float damage = 10f;
    public float headShotMultiplier = 4f;

    // range of bullet
    public float range = 100f;

    // range of decal to stick if it hits flat surface
    public float decalRange = 5f;

    // force to add to object when gunshot hits
    public float rbHitForce = 30f;

    // fire rate of weapon
    public float fireRate = 3f;

    // prefab for muzzle flash
    public GameObject muzzleFlash;

    // animator component
    private Animator Anim;

    // connected to "shotgun" anim
    public Animator shakeAnim;

    // sound made when fired
    public AudioSource ShootSFX;

    public AudioSource reloadSFX;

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
    public GameObject BulletHole;

    // max ammo general of pistol
    public static int maxAmmo = 125;

    // general ammocount
    public static int AmmoCount = 110;

    // Ammo capacity and current ammoCount
    public static int clipCapacityAmmo = 6;
    /// <summary>
    /// LoadedAmmo is set to a full clip in Start, so each new Start refills the magazine.
    /// </summary>
    public static int LoadedAmmo;

    // checks if player can shoot
    public static bool canShoot = true;

    // spread value for pistol
    public float maxSpread = 1;

    // layermask so player can't shoot player objects
    public LayerMask gunMask;

    // layermask for blooddecals
    public LayerMask bloodMask;

    private float nextShotTime;

    private IEnumerator coroutine;

    private controllerMovement controller;

    private itemSwitching itemSwitchingScript;


    // checks if player has just equippped
    public bool justEquipped = true;

    // reload amount
    public float reloadLength = 1f;

    void Start()
    {
        Anim = GetComponent<Animator>();
        LoadedAmmo = clipCapacityAmmo;

        controller = PlayerManager.instance.controllerScript;
        itemSwitchingScript = PlayerManager.instance.itemSwitchingScript;
    }
    void OnEnable()
    {
        // Switching away mid-reload stops its coroutine with the object, so the flag is cleared
        // here or reloading would lock forever.
        currentlyReloading = false;

        //disable shooting when just equipped
        canShoot = false;
        StartCoroutine("waitToShoot");

        // to fire again, help with weapon switching
        justEquipped = true;
        // Restarting the equip timer avoids an earlier timer clearing justEquipped too soon.
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
        coroutine = notJustEquipped();
        StartCoroutine(coroutine);
    }

    // checks if already reloading
    private bool currentlyReloading = false;

    void Update()
    {
        // if interacting disables item
        if (PlayerManager.isInteracting)
        {
            return;
        }

        // makes sure not too much ammo
        if (AmmoCount >= maxAmmo)
        {
            AmmoCount = maxAmmo;
        }

        // wait to fire
        if (justEquipped)
        {
            return;
        }

        // if already reloading
        if (currentlyReloading)
        {
            return;
        }

        // if gun has no loaded in ammo, and player has ammo stored, will reload
        if (LoadedAmmo <= 0 && AmmoCount > 0)
        {
            StartCoroutine(Reload());
            // Returning leaves the frame so no shot fires on the same frame a reload starts.
            return; // resets update to make sure any shoot commands don't happen
        }

        // if player hits r, and gun is not fully reloaded, and player has ammo will reload
        if (Input.GetKeyDown(KeyCode.R) && LoadedAmmo < clipCapacityAmmo && AmmoCount > 0)
        {
            StartCoroutine(Reload());
            return;
        }

        // when mouse is clicked and if its time to fire, player can shoot and not paused
        if (Input.GetButton("Fire1") && Time.time >= nextShotTime && canShoot == true && LoadedAmmo > 0 && Pause.isPaused == false)
        {
            // fireRate 3 gives a shot at most every 0.333 s.
            nextShotTime = Time.time + 1f / fireRate;

            // decrease ammo
            LoadedAmmo -= 1;

            // enables muzzleflash visual
            muzzleFlash.SetActive(true);
            StartCoroutine("disableMuzzleFlash");

            // launches all anims and sound effects
            Anim.SetTrigger("Attack");
            shakeAnim.SetTrigger("pistolShake");
            ShootSFX.Play();

            // checks if shot hits object
            shootRaycast();
        }
    }

    // reload
    IEnumerator Reload()
    {

        // set to true for update to countn check for ammo
        currentlyReloading = true;

        // sfx/anim for reload
        reloadSFX.Play();
        // Reloading bool is dropped 0.25 s before ammo is added so the animation can settle;
        // reloadLength below 0.25 gives a negative first wait, which finishes at once.
        Anim.SetBool("Reloading", true);

        // set wait time for reload
        yield return new WaitForSeconds(reloadLength - .25f);

        Anim.SetBool("Reloading", false);
        yield return new WaitForSeconds(.25f);


        // if loaded ammo has now hit 0
        if (LoadedAmmo <= 0)
        {
            // if player has more ammo possible to load
            if (AmmoCount >= clipCapacityAmmo)
            {
                // reload fully
                LoadedAmmo = clipCapacityAmmo;

                // lose ammo from bank
                AmmoCount -= clipCapacityAmmo;
            }
            // if player doesn't have enough left in bank
            else
            {
                // reload with all the ammo left in bank
                LoadedAmmo = AmmoCount;
                AmmoCount -= LoadedAmmo;
            }
        }

        // if loaded ammo has not hit 0
        if (LoadedAmmo > 0)
        {
            // work out how much ammo to use for reload
            int reloadAmount = clipCapacityAmmo - LoadedAmmo;

            // if ammo used for reload is less than bank
            if (AmmoCount >= reloadAmount)
            {
                // reload the full magazine
                LoadedAmmo = clipCapacityAmmo;

                // remove ammo from bank
                AmmoCount -= reloadAmount;
            }
            // if ammo used is more than we have in bank
            else
            {
                // set a placeholder with how much ammo there is, so we can add it to LoadedAmmo and AmmoCount (AmmoCount is reset immediately)
                int placeholder = AmmoCount;

                // add ammo we have left in bank
                LoadedAmmo += AmmoCount;

                // remove that ammount from bank
                AmmoCount -= placeholder;
            }
        }

        currentlyReloading = false;
    }

    // simple boolean meaning when equipped, player has to wait for shot as a way to make sure animations are not overlapping
    IEnumerator notJustEquipped()
    {
        yield return new WaitForSeconds(.3f);
        justEquipped = false;
    }

    IEnumerator waitToShoot()
    {
        yield return new WaitForSeconds(.19f);
        canShoot = true;
    }

    void shootRaycast()
    {
        RaycastHit RayHit;

        // Random offset up to maxSpread in the x/y plane, added to a forward vector of length
        // range, so the angle of spread shrinks as range grows: 1 over 100 is about 0.57 degrees.
        Vector3 shotDirection = Random.insideUnitCircle * maxSpread;
        Quaternion shotRotation = Quaternion.LookRotation(Vector3.forward * range + shotDirection);
        // Turns the camera-local spread direction into world space.
        Vector3 dir = mainCam.transform.rotation * shotRotation * Vector3.forward;

        // cast a raycast and if it hits something then proceed
        if (Physics.Raycast(mainCam.transform.position, dir, out RayHit, range, gunMask))
        {
            // damage component script for certain objects
            objectHP objHealth = RayHit.transform.GetComponent<objectHP>();
            if (objHealth != null)
            {
                objHealth.dealDamage(damage);
            }

            // enemy health component script
            enemyHP enemyHealth = RayHit.transform.GetComponentInParent<enemyHP>();
            if (enemyHealth != null)
            {
                // Headshot tag multiplies damage; 10 * 4 gives 40.
                if (RayHit.transform.tag != "EnemyColliderAliveHead")
                {
                    enemyHealth.dealDamage(damage, RayHit.collider.gameObject);
                }
                else
                {
                    enemyHealth.dealDamage(damage * headShotMultiplier, RayHit.collider.gameObject);
                }
            }

            // adds forces to rb if it hits a rigidbody
            if (RayHit.rigidbody != null)
            {
                RayHit.rigidbody.AddForce(-RayHit.normal * rbHitForce);
            }

            // gets the tags of objects to instantiate certain graphics
            if (RayHit.transform.CompareTag("EnemyColliderAlive") || RayHit.transform.CompareTag("EnemyColliderAliveHead") || RayHit.transform.CompareTag("Corpse") || RayHit.transform.CompareTag("corpseChest"))
            {

                // blood splat that follows object when hit or corpse
                if (RayHit.transform.CompareTag("EnemyColliderAlive") || RayHit.transform.CompareTag("EnemyColliderAliveHead"))
                {
                    GameObject g = Instantiate(bloodEffect, RayHit.point, Quaternion.LookRotation(RayHit.normal));
                    g.GetComponent<followObject>().follow = RayHit.collider.transform;
                    Destroy(g, 2f);
                }
                else
                {
                    Destroy(Instantiate(bloodEffectCorpse, RayHit.point, Quaternion.LookRotation(RayHit.normal)), 2f);
                }

                // blood splatter
                RaycastHit decalRayHit;
                if (Physics.Raycast(RayHit.point, dir, out decalRayHit, decalRange, bloodMask))
                {
                    Instantiate(bloodDecal[UnityEngine.Random.Range(0, bloodDecal.Count)], decalRayHit.point, Quaternion.LookRotation(decalRayHit.normal));
                }
            }
            else
            // if didn't hit enemy then
            {
                // Bullet holes only go on objects tagged staticObj, since they are not parented
                // and would float off moving objects.
                if (RayHit.transform.tag != "EnemyColliderAlive" && RayHit.transform.tag != "EnemyColliderAliveHead" && RayHit.transform.tag != "Corpse" && RayHit.transform.tag != "corpseChest" && RayHit.transform.tag == "staticObj")
                {
                    Instantiate(BulletHole, RayHit.point, Quaternion.LookRotation(RayHit.normal));
                }

                // Every other untagged surface gets sparks instead.
                if (RayHit.transform.tag != "EnemyColliderAlive" && RayHit.transform.tag != "EnemyColliderAliveHead" && RayHit.transform.tag != "Corpse" && RayHit.transform.tag != "corpseChest" && RayHit.transform.tag != "staticObj")
                {
                    // electric/sparks that flies when hits normal objects
                    Destroy(Instantiate(sparkhit, RayHit.point, Quaternion.LookRotation(RayHit.normal)), 2f);
                }
            }
        }
    }

    // disables muzzle flash
    IEnumerator disableMuzzleFlash()
    {
        yield return new WaitForSeconds(.05f);
        muzzleFlash.SetActive(false);
    }

    // player cant shoot (so he cant shoot when switching)
    public void unequip()
    {
        // Clears the static flag so the switch-out frame cannot fire.
        canShoot = false;
    }
}
