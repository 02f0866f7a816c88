using UnityEngine;

/// <summary>
/// On load, matches this flashlight to the static torch state carried over from gameplay.
/// </summary>
public class deadPlayerFlashLight : MonoBehaviour
{
    public GameObject flashLight;
    // Awake is called when the script instance is being loaded
    void Awake()
    {
        if(toggleflashlight.torchOn){
            flashLight.SetActive(true);
        }
        else {
            flashLight.SetActive(false);
        }
    }
}
