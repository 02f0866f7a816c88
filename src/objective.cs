/*
 * Holds a single pickedUpWeapon flag, which is reset to false when the object starts.
 */
using UnityEngine;

public class objective : MonoBehaviour
{
    public bool pickedUpWeapon;
    void Start()
    {
        pickedUpWeapon = false;
    }    
}
