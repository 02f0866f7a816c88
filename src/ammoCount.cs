using UnityEngine;
using TMPro;

// just displays the ammo count. loaded ammo/ammo left
public class ammoCount : MonoBehaviour
{
    TextMeshProUGUI count;

    void Start()
    {
        count = GetComponent<TextMeshProUGUI>();
    }

    // Update is called once per frame
    void Update()
    {
        // "00" pads to two digits; values over 99 show in full.
        count.text = shotgunScript.LoadedAmmo.ToString("00") + "/" + shotgunScript.AmmoCount.ToString("00");
    }
}
