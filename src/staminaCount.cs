/*
 * Uses the same stamina scheme as staminaBar, but as a number from 0 to 100 in static
 * staminaValue, shown as text with a percent sign. Running drains 7 per second and resting regains
 * 9 per second. Reaching zero enters waitToRun, where canRun is false for maxWaitTimer seconds.
 * The text is written before the clamp and the state update, so it shows the previous frame's
 * value.
 */
using UnityEngine;
using TMPro;

public class staminaCount : MonoBehaviour {

    public float maxWaitTimer = 3f;

    public static float staminaValue = 100.00f;

    public static bool canRun = true;
    private bool canRegen = true;

    private TextMeshProUGUI value;
    public static bool isFull = true;

    public enum runStates {
        canRun,
        waitToRun
    }
    public runStates state;
    public float curTimer;

    controllerMovement controller;

    void Start() {
        value = GetComponent<TextMeshProUGUI>();
        staminaValue = 100f;
        canRun = true;
        canRegen = true;
        isFull = true;

        controller = PlayerManager.instance.controllerScript;
    }
    void Update() {
        // The "0" format rounds to a whole number, so 42.6 shows as "43%".
        value.text = staminaValue.ToString("0") + "%";

        // Keeps the value within 0 to 100 after regeneration or draining overshot on the previous
        // frame.
        if (staminaValue >= 100f) {
            staminaValue = 100f;
        }
        if (staminaValue <= 0f) {
            staminaValue = 0f;
        }

        curTimer -= Time.deltaTime;

        switch (state) {
            case runStates.canRun:
                canRun = true;
                if (controller.isRunning && !PlayerManager.isInteracting) {
                    takeStamina();
                }
                if (canRegen && !controller.isRunning && staminaValue < 100f) {
                    staminaValue += 9.00f * Time.deltaTime;
                }
                // Example: a full 100 drains to 0 after about 14.3 seconds of running. Three
                // seconds of lockout follow, and a full refill then takes about 11.1 seconds.
                if (staminaValue <= 0f) {
                    curTimer = maxWaitTimer;
                    state = runStates.waitToRun;
                    return;
                }

                break;

            case runStates.waitToRun:
                
                canRegen = false;
                canRun = false;
                if (curTimer < 0f) {
                    canRegen = true;
                    state = runStates.canRun;
                    return;
                }
                
                break;
        }
    }

    void takeStamina() {
        if (staminaValue > 0) {
            staminaValue -= 7f * Time.deltaTime;
        }
    }
}
