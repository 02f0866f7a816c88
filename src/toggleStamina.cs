/*
 * Shows the stamina bar while the player runs outside interactions. It hides the bar again only
 * once staminaBar reports it full, and the bar starts hidden.
 */
using UnityEngine;

public class toggleStamina : MonoBehaviour {

    public GameObject staminaBarObj;

    controllerMovement controller;

    void Start() {
        controller = PlayerManager.instance.controllerScript;
        staminaBarObj.SetActive(false);
    }

    void Update() {

        if (controller.isRunning && !PlayerManager.isInteracting) {
            staminaBarObj.SetActive(true);
            return;
        }else if (staminaBar.isFull) {
            staminaBarObj.SetActive(false);
        }
    }
}
