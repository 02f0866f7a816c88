using UnityEngine;

/// <summary>
/// One slot of weaponSwitching: whether the player owns it and the object shown when it is held.
/// </summary>
[System.Serializable]
public class Weapon
{
    public bool hasWeapon;
    public GameObject weaponObj;
}
