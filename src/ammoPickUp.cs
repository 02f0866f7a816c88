using UnityEngine;
using TMPro;

// general script attached to ammo that adds to gun if player holds e to gun
public class ammoPickUp : MonoBehaviour
{
    /// <summary>
    /// Amount of ammo this pickup adds; read by other scripts.
    /// </summary>
    public int ammoValue;
}
