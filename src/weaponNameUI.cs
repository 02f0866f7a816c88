/*
 * Shows the current weapon's name by checking weaponSwitching's static flags every frame. The
 * checks run in order and a later match overwrites an earlier one, so if several flags were set,
 * the shotgun check would win. If no flag is set, the text keeps its previous value. The static
 * ammo values are not read here.
 */
using UnityEngine;
using TMPro;

public class weaponNameUI : MonoBehaviour {

    public static int ammoValue = 0;

    public static int pistolAmmoValue = 15, machineGunAmmoValue = 50, shotgunAmmoValue = 10, chainsawAmmoValue = 150;

    TextMeshProUGUI nameText;
    void Start()
    {
        nameText = GetComponent<TextMeshProUGUI>();
    }

    // Update is called once per frame
    void Update()
    {
        if (weaponSwitching.usingFlashLight) {
            nameText.text = "FLASH LIGHT";
        }
        if (weaponSwitching.usingCrowbar)
        {
            nameText.text = "KNIFE";
        }
        if (weaponSwitching.usingAxe)
        {
            nameText.text = "AXE";
        }
        if (weaponSwitching.usingPistol)
        {
            nameText.text = "PISTOL";
        }
        if (weaponSwitching.usingMachineGun)
        {
            nameText.text = "MACHINE GUN";
        }
        if (weaponSwitching.usingShotgun)
        {
            nameText.text = "SHOTGUN";
        }
    }
}
