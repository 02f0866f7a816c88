/*
 * Lets the player change weapons with the scroll wheel or the 2, 3 and 4 keys. When Update moves
 * activeWeapon, switchWeapon checks whether that slot is owned. An owned slot runs
 * switchWeaponRoutine, which plays the Unequip trigger, swaps weapon objects after a short wait
 * and updates the static using flags. An unowned slot makes the next Update step again in
 * scrollDir. The switching flag blocks new switch input until a routine clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using UnityEngine.SceneManagement;

public class weaponSwitching : MonoBehaviour
{

    public Weapon[] weapons;

    /// <summary>
    /// The slot whose object the switch routines hide before showing the new one; it is set just
    /// before each change.
    /// </summary>
    public int previouslyActive;

    public int activeWeapon;

    public bool switchingWeapons;

    /// <summary>
    /// Set to +1 after scrolling up and -1 after scrolling down; it is reused to keep stepping past
    /// slots the player does not own.
    /// </summary>
    public int scrollDir;

    public bool hasCurrentWeapon;

    public static bool pickedUpMoreThanOneWeapons;

    public static bool usingKnife;

    public static bool usingPistol;

    public static bool usingMachineGun;
    public static bool usingShotgun;
    public static bool usingChainsaw;
    public static bool usingFlashLight;

    public static bool usingCrowbar;
    public static bool usingAxe;

    public static bool hasAtleastOneWeapon;

    public bool morethanone;

    /// <summary>
    /// Set when the slot reached is unowned. Together with hasCurrentWeapon being false, it makes
    /// Update take one more step.
    /// </summary>
    private bool justSwitched;

    public bool switching;

    public Animator Anim;

    public Transform weaponHolder;

    public UnityEngine.UI.Image meleeCrosshair;
    public UnityEngine.UI.Image pistolCrosshair;
    public UnityEngine.UI.Image machinegunCrosshair;
    public UnityEngine.UI.Image shotgunCrosshair;

    /// <summary>
    /// Scroll switching needs at least 2. switchExactWeapon plays the unequip animation only when
    /// this is above 0.
    /// </summary>
    public float collectWeaponsCount;

    void Start()
    {

        justSwitched = false;
        switchingWeapons = false;
        switching = false;
        setUsingFlags(activeWeapon);

    }

    void Update()
    {
        if (PlayerManager.isInteracting) return;


        morethanone = hasAtleastOneWeapon;

        int previousWeapon = activeWeapon;

      

      



        // Scrolling up wraps past the last child of weaponHolder to slot 0; with 3 children, 2
        // goes to 0 and 1 goes to 2.
        if (Input.GetAxis("Mouse ScrollWheel") > 0f && collectWeaponsCount >= 2 && !switching)
        {

            if (activeWeapon >= weaponHolder.transform.childCount - 1)
            {

                previouslyActive = activeWeapon;

                activeWeapon = 0;

                scrollDir = 1;


            }

            else
            {
                previouslyActive = activeWeapon;

                activeWeapon += 1;

                scrollDir = 1;



            }
        }

        // Scrolling down wraps from slot 0 to the last child index, for example 2 when there are 3
        // children.
        if (Input.GetAxis("Mouse ScrollWheel") < 0f && collectWeaponsCount >= 2 && !switching)
        {

            if (activeWeapon <= 0)
            {

                previouslyActive = activeWeapon;

                activeWeapon = weaponHolder.transform.childCount - 1;

                scrollDir = -1;

               

            }

            else
            {

                previouslyActive = activeWeapon;

                activeWeapon -= 1;

                scrollDir = -1;


                
            }

           

        }

        // The last slot reached was unowned, so move one more slot in the same direction. For
        // example, owned 0, scroll up to unowned 1, then this frame 2.
        if (!hasCurrentWeapon && justSwitched)
        {

            activeWeapon += scrollDir;

        
            justSwitched = false;


        }

        if (activeWeapon == weapons.Length)
        {

            activeWeapon = 0;

        }

        // Below zero, the index goes to the last child of this object's own transform when slot 0
        // is unowned, and to 0 otherwise.
        if (activeWeapon < 0)
        {

            if (!weapons[0].hasWeapon)
            {



                activeWeapon = transform.childCount - 1;

            }

            else
            {

                activeWeapon = 0;

            }




        }



        // Keys 2, 3 and 4 jump straight to slots 0, 1 and 2, but only when that slot is owned and
        // is not already in use.
        if (Input.GetKeyDown(KeyCode.Alpha2) && weapons[0].hasWeapon && !switching)
        {

            if (!usingPistol)
            {

                previouslyActive = activeWeapon;

                StartCoroutine("switchExactWeapon", 0);

            }

        }



        if (Input.GetKeyDown(KeyCode.Alpha3) && weapons[1].hasWeapon && !switching)
        {
            if (!usingMachineGun)
            {

                previouslyActive = activeWeapon;

                StartCoroutine("switchExactWeapon", 1);

            }

        }

        if (Input.GetKeyDown(KeyCode.Alpha4) && weapons[2].hasWeapon && !switching)

        {

            if (!usingShotgun)
            {

                previouslyActive = activeWeapon;

                StartCoroutine("switchExactWeapon", 2);

            }

        }





            // Any index change made above, whether by scrolling or by the extra step past an
            // unowned slot, starts the ownership check.
            if (previousWeapon != activeWeapon)
        {

            switchWeapon();

        }




    }


    void switchWeapon()
    {


        // Stays true when the slot is unowned, so input stays blocked while Update steps onward
        // until an owned slot's routine clears it.
        switching = true;


        int i = 0;

        foreach (Weapon weap in weapons)
        {

            if (i == activeWeapon)
            {

                if (weap.hasWeapon)
                {

                    hasCurrentWeapon = true;

                    StartCoroutine("switchWeaponRoutine");



                }

                else
                {

                    hasCurrentWeapon = false;

                    justSwitched = true;

                }


            }

            i++;



        }










    }

    /// <summary>
    /// Waits 0.25 s for the unequip animation before swapping objects, then another 0.333 s before
    /// another switch is allowed.
    /// </summary>
    IEnumerator switchWeaponRoutine()
    {
        Anim.SetTrigger("Unequip");

        yield return new WaitForSeconds(0.25f);

        foreach (Weapon weap2 in weapons)
        {

            if (weap2.weaponObj.activeInHierarchy)
            {
                weap2.weaponObj.SetActive(false);

            }
        }




        weapons[previouslyActive].weaponObj.SetActive(false);

        weapons[activeWeapon].weaponObj.SetActive(true);
        setUsingFlags(activeWeapon);

        justSwitched = true;

        meleeCrosshair.enabled = true;
        pistolCrosshair.enabled = true;
        machinegunCrosshair.enabled = true;
        shotgunCrosshair.enabled = true;

        yield return new WaitForSeconds(0.333f);
        switching = false;

    }
    /// <summary>
    /// Plays the unequip animation and blocks input only when collectWeaponsCount is above 0.
    /// Otherwise the swap happens at once.
    /// </summary>
    public IEnumerator switchExactWeapon(int switchToo)
    {

          

        if (collectWeaponsCount > 0)
        {

            Anim.SetTrigger("Unequip");
            switching = true;
            yield return new WaitForSeconds(0.25f);
        }

        meleeCrosshair.enabled = true;
        pistolCrosshair.enabled = true;
        machinegunCrosshair.enabled = true;
        shotgunCrosshair.enabled = true;

        weapons[previouslyActive].weaponObj.SetActive(false);

        weapons[switchToo].weaponObj.SetActive(true);
        setUsingFlags(switchToo);

        activeWeapon = switchToo;


        yield return new WaitForSeconds(0.333f);

        switching = false;
    }

    // Slot 0 is the pistol, 1 the machine gun and 2 the shotgun, as the number keys pair them.
    void setUsingFlags(int slot)
    {
        usingPistol = slot == 0;
        usingMachineGun = slot == 1;
        usingShotgun = slot == 2;
    }

    /// <summary>
    /// Marks the slot owned and shows it at once without animation. Since activeWeapon is set
    /// outside Update, the next Update takes it as previousWeapon and starts no switch.
    /// </summary>
    public void pickedUpWeapon(int weaponNumber)
    {


        weapons[activeWeapon].weaponObj.SetActive(false);

        weapons[weaponNumber].hasWeapon = true;

        weapons[weaponNumber].weaponObj.SetActive(true);
        setUsingFlags(weaponNumber);
        meleeCrosshair.enabled = true;
        pistolCrosshair.enabled = true;
        machinegunCrosshair.enabled = true;
        shotgunCrosshair.enabled = true;

        activeWeapon = weaponNumber;





    }



}
