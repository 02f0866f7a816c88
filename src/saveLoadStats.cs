/*
 * Static health and ammo counts kept between levels. shotgunScript reads the two ammo values on
 * levels after the first.
 */
using UnityEngine;

public class saveLoadStats : MonoBehaviour {

    public static float HPCount;

    public static int loadedAmmoCount;
    public static int storedAmmoCount;
}
