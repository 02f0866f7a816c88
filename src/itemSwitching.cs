/*
 * Manages which child of this object is the held item. The mouse wheel and number keys change the
 * child index activeItem, and any change calls switchItem, which starts switchWeaponRoutine to
 * play the unequip trigger, hide all children and show the chosen one. The switching flag is
 * raised at the start of a switch and cleared when the routine finishes; the wheel and the Q drop
 * are ignored while it is true. Dropping or using an item moves its object to PlayerManager's
 * unequipped holder, spawns a pickup for drops, steps activeItem back and switches again. This
 * transform's child order is the item order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class itemSwitching : MonoBehaviour
{
    /// <summary>
    /// An index into this transform's children, not into the item fields below.
    /// </summary>
    public int activeItem;
    /// <summary>
    /// Updated by the wheel and by the drop and use routines; switchExactWeapon hides the child at
    /// this index.
    /// </summary>
    public int previouslyActive;
    public Animator Anim;

    public bool switching;
    public bool hasCurrentWeapon;
    private bool justSwitched;

    public Transform dropPoint;

    public GameObject hammerPickup;
    public GameObject screwDriverPickup;
    public GameObject pistolPickup;
    public GameObject machinegunPickup;
    public GameObject shotgunPickup;
    public GameObject flashlightPickup;
    public GameObject key1Pickup;
    public GameObject key2Pickup;
    public GameObject leverPickup;
    public GameObject sledgehammerPickup;
    public GameObject axePickup;
    public GameObject rustSprayPickup;
    public GameObject discPickup;
    public GameObject shovelPickup;
    public GameObject boltCuttersPickup;

    private Transform equippedItemHolder;
    private Transform unequippedItemHolder;

    public Transform hammerPlayer;
    public Transform screwDriverPlayer;
    public Transform pistolPlayer;
    public Transform machinegunPlayer;
    public Transform shotgunPlayer;
    public Transform flashlightPlayer;
    public Transform key1Player;
    public Transform key2Player;
    public Transform leverPlayer;
    public Transform sledgehammerPlayer;
    public Transform axePlayer;
    public Transform rustSprayPlayer;
    public Transform discPlayer;
    public Transform shovelPlayer;
    public Transform boltCuttersPlayer;

    // Start is called before the first frame update
    void Start()
    {
        switchItem();
        equippedItemHolder = PlayerManager.instance.equippedItemHolder;
        unequippedItemHolder = PlayerManager.instance.unequippedItemHolder;
        justSwitched = false;
        switching = false;
    }

    // Update is called once per frame
    void Update()
    {
        int previousItem = activeItem;

        // Each listed item that is active in the hierarchy is dropped by its own routine.
        if (Input.GetKeyDown(KeyCode.Q) && !switching)
        {
            if (hammerPlayer.gameObject.activeInHierarchy)
            {
                StartCoroutine(dropItemRoutine(hammerPlayer.gameObject, hammerPickup));
            }
            if (screwDriverPlayer.gameObject.activeInHierarchy)
            {
                StartCoroutine(dropItemRoutine(screwDriverPlayer.gameObject, screwDriverPickup));
            }
            if (pistolPlayer.gameObject.activeInHierarchy)
            {
                StartCoroutine(dropItemRoutine(pistolPlayer.gameObject, pistolPickup));
            }
            if (machinegunPlayer.gameObject.activeInHierarchy)
            {
                StartCoroutine(dropItemRoutine(machinegunPlayer.gameObject, machinegunPickup));
            }
            if (shotgunPlayer.gameObject.activeInHierarchy)
            {
                StartCoroutine(dropItemRoutine(shotgunPlayer.gameObject, shotgunPickup));
            }
            if (flashlightPlayer.gameObject.activeInHierarchy)
            {
                StartCoroutine(dropItemRoutine(flashlightPlayer.gameObject, flashlightPickup));
            }
            if (key1Player.gameObject.activeInHierarchy)
            {
                StartCoroutine(dropItemRoutine(key1Player.gameObject, key1Pickup));
            }
            if (key2Player.gameObject.activeInHierarchy)
            {
                StartCoroutine(dropItemRoutine(key2Player.gameObject, key2Pickup));
            }
            if (leverPlayer.gameObject.activeInHierarchy)
            {
                StartCoroutine(dropItemRoutine(leverPlayer.gameObject, leverPickup));
            }
            if (sledgehammerPlayer.gameObject.activeInHierarchy)
            {
                StartCoroutine(dropItemRoutine(sledgehammerPlayer.gameObject, sledgehammerPickup));
            }
            if (axePlayer.gameObject.activeInHierarchy)
            {
                StartCoroutine(dropItemRoutine(axePlayer.gameObject, axePickup));
            }
            if (rustSprayPlayer.gameObject.activeInHierarchy)
            {
                StartCoroutine(dropItemRoutine(rustSprayPlayer.gameObject, rustSprayPickup));
            }
            if (discPlayer.gameObject.activeInHierarchy)
            {
                StartCoroutine(dropItemRoutine(discPlayer.gameObject, discPickup));
            }
            if (shovelPlayer.gameObject.activeInHierarchy)
            {
                StartCoroutine(dropItemRoutine(shovelPlayer.gameObject, shovelPickup));
            }
            if (boltCuttersPlayer.gameObject.activeInHierarchy)
            {
                StartCoroutine(dropItemRoutine(boltCuttersPlayer.gameObject, boltCuttersPickup));
            }
        }

        if (Input.GetAxis("Mouse ScrollWheel") > 0f && transform.childCount >= 2 && !switching)
        {
            // Wheel up wraps from the last child back to 0; with 3 children, index 2 goes to 0.
            if(activeItem >= transform.childCount - 1)
            {
                previouslyActive = activeItem;
                activeItem = 0;
            } else
            {
                previouslyActive = activeItem;
                activeItem++;
            }
            
        }

        if (Input.GetAxis("Mouse ScrollWheel") < 0f && transform.childCount >= 2 && !switching)
        {
            // Wheel down wraps from 0 to the last child; with 3 children, index 0 goes to 2.
            if(activeItem <= 0)
            {
                previouslyActive = activeItem;
                activeItem = transform.childCount - 1;
            } else
            {
                previouslyActive = activeItem;
                activeItem--;
            }
            
        }

        // The number keys set the index directly and don't check switching or update
        // previouslyActive. Key 1 needs no child count; each other key needs at least as many
        // children as its slot number.
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            activeItem = 0;
        }

        if (Input.GetKeyDown(KeyCode.Alpha2) && transform.childCount >= 2)
        {
            activeItem = 1;
        }

        if (Input.GetKeyDown(KeyCode.Alpha3) && transform.childCount >= 3)
        {
            activeItem = 2;
        }

        if (Input.GetKeyDown(KeyCode.Alpha4) && transform.childCount >= 4)
        {
            activeItem = 3;
        }

        // Any change made this frame, by wheel or key, starts one switch.
        if (previousItem != activeItem)
        {
            switchItem();
        }
    }

    public void switchItem()
    {
        // Raised here and cleared by switchWeaponRoutine after its final wait, so the wheel and Q
        // are ignored during the animation.
        switching = true;
        int currentItemIndex = 0;
        hasCurrentWeapon = false;

        foreach (Transform item in transform)
        {
            if (currentItemIndex == activeItem)
            {
                hasCurrentWeapon = true;
                // Started by name, so renaming switchWeaponRoutine breaks this call without a
                // compile error.
                StartCoroutine("switchWeaponRoutine");
            }
            else
            {
                justSwitched = true;
            }
            currentItemIndex++;
        }
    }

    private IEnumerator dropItemRoutine(GameObject itemPlayer, GameObject dropSpawn)
    {
        Anim.SetTrigger("Unequip");
        yield return new WaitForSeconds(0.25f);
        itemPlayer.gameObject.SetActive(false);
        // Reparenting takes the item out of this transform's children, so childCount is already
        // one lower when activeItem is stepped back below. Example: with 3 children, dropping
        // index 0 leaves 2 and sets activeItem to 1, and dropping index 2 also sets it to 1.
        itemPlayer.transform.parent = unequippedItemHolder;
        itemPlayer.transform.localPosition = Vector3.zero;
        itemPlayer.transform.localRotation = Quaternion.identity;

        Instantiate(dropSpawn, dropPoint.position, Quaternion.identity);

        if (activeItem <= 0)
        {
            previouslyActive = activeItem;
            activeItem = transform.childCount - 1;
        }
        else
        {
            previouslyActive = activeItem;
            activeItem--;
        }

        // switchItem is called only while a child remains; otherwise switching is set false
        // directly.
        if (transform.childCount > 0)
        {
            switchItem();
        } else
        {
            switching = false;
        }
    }

    private IEnumerator switchWeaponRoutine()
    {
        Anim.SetTrigger("Unequip");
        yield return new WaitForSeconds(0.25f);
        // Every active child is hidden before the chosen one is shown, so only the chosen child
        // remains active.
        foreach (Transform item in transform)
        {
            if (item.gameObject.activeInHierarchy)
            {
                item.gameObject.SetActive(false);
            }
        }
        transform.GetChild(activeItem).gameObject.SetActive(true);
        justSwitched = true;
        // switching stays true for another 0.333 s after the item appears.
        yield return new WaitForSeconds(0.333f);
        switching = false;
    }

    public IEnumerator switchExactWeapon(int switchToo)
    {
        // With one child or none there is nothing to hide, so the trigger and wait are skipped and
        // the target appears at once.
        if (transform.childCount > 1)
        {
            Anim.SetTrigger("Unequip");
            switching = true;
            yield return new WaitForSeconds(0.25f);
        }

        if (transform.childCount > 1)
        {
            // Hides the child at previouslyActive, not at activeItem, so callers need
            // previouslyActive to point at the item currently shown.
            transform.GetChild(previouslyActive).gameObject.SetActive(false);
        }
        // GetChild needs switchToo within 0 to childCount - 1.
        transform.GetChild(switchToo).gameObject.SetActive(true);
        activeItem = switchToo;
        yield return new WaitForSeconds(0.333f);
        switching = false;
    }

    /// <summary>
    /// Works like dropItemRoutine but spawns no pickup, so the used item leaves the held set
    /// without appearing in the world.
    /// </summary>
    public IEnumerator useItemRoutine(GameObject itemPlayer)
    {
        Anim.SetTrigger("Unequip");
        yield return new WaitForSeconds(0.25f);
        itemPlayer.gameObject.SetActive(false);
        itemPlayer.transform.parent = unequippedItemHolder;
        itemPlayer.transform.localPosition = Vector3.zero;
        itemPlayer.transform.localRotation = Quaternion.identity;

        if (activeItem <= 0)
        {
            previouslyActive = activeItem;
            activeItem = transform.childCount - 1;
        }
        else
        {
            previouslyActive = activeItem;
            activeItem--;
        }

        if (transform.childCount > 0)
        {
            switchItem();
        }
        else
        {
            switching = false;
        }
    }

    /// <summary>
    /// Consumes the lever through useItemRoutine, which steps activeItem back even if the lever was
    /// not the item on show.
    /// </summary>
    public void useLever()
    {
        StartCoroutine(useItemRoutine(leverPlayer.gameObject));
    }

    public void useDisc()
    {
        StartCoroutine(useItemRoutine(discPlayer.gameObject));
    }

}
