/*
 * Toggles the torch and its extra lights with the F key, plays the toggle sound each time and
 * records the state in static torchOn. Start sets only the torch from onAtStart and leaves
 * additionalLights as they are. turnOnFlashLight forces everything on for scripted moments, as
 * textCutScene uses it.
 */
using UnityEngine;

public class toggleflashlight : MonoBehaviour {

    public GameObject torchlight;
    public GameObject[] additionalLights;

    public bool onAtStart;
    /// <summary>
    /// Static, so it is shared by every instance and can be read without a reference.
    /// </summary>
    public static bool torchOn;

    public AudioSource torchSfx;

    // Start is called before the first frame update
    void Start()
    {
        if (onAtStart) {
            torchlight.SetActive(true);
            torchOn = true;
        }
        else {
            torchlight.SetActive(false);
            torchOn = false;
        }

    }

    // Update is called once per frame
    void Update()
    {
        // GetKeyDown is true only on the frame the key goes down, so holding F toggles once.
        if (Input.GetKeyDown("f")) {
            if (torchOn) {
                torchSfx.Play();
                torchlight.SetActive(false);

                foreach (GameObject obj in additionalLights) {
                    obj.SetActive(false);
                }

                torchOn = false;

            }
            else {
                torchSfx.Play();
                torchlight.SetActive(true);

                foreach (GameObject obj in additionalLights) {
                    obj.SetActive(true);
                }

                torchOn = true;
            }

        }
    }

    public void turnOnFlashLight() {
        torchSfx.Play();
        torchlight.SetActive(true);

        foreach (GameObject obj in additionalLights) {
            obj.SetActive(true);
        }

        torchOn = true;
    }
}
