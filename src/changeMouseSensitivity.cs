/*
 * Keeps a static mouse sensitivity in step with a UI slider, pushes it into the player's
 * mouse-look component and shows it as a percentage each frame.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class changeMouseSensitivity : MonoBehaviour
{

    public static float sensitivity = 5.0f;
    private mouseLook mouseLookScript;
    private TextMeshProUGUI sensitivityPercentage;
    public Slider slider;

    private void Start()
    {
        sensitivityPercentage = GameObject.Find("%sensitivityText").GetComponent<TextMeshProUGUI>();
        mouseLookScript = PlayerManager.instance.mouseLookScript;
        
        // The static value outlives this instance, so a newly created slider starts at the last
        // chosen sensitivity.
        slider.value = sensitivity;
    }

    private void Update()
    {
        // 20/3 maps 15 to 100%, so the default 5 shows as 33%.
        sensitivityPercentage.text = Mathf.RoundToInt(sensitivity * (20f/3f)) + "%";

        if(mouseLookScript != null){
            mouseLookScript.sensitivity = slider.value;
        }
        sensitivity = slider.value;
    }
}
