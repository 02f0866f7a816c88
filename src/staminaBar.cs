/*
 * Drains a UI Image's fill amount while the player runs and refills it while the player is not
 * running. Once the bar is empty, a lockout state sets canRun to false and pauses regeneration for
 * maxWaitTimer seconds before normal play resumes. isFull is static so toggleStamina can hide the
 * bar when it is full.
 */
using UnityEngine;
using UnityEngine.UI;

public class staminaBar : MonoBehaviour {

    private Image barSprite;

    public static bool canRun = true;
    private bool canRegen = true;

    public static bool isFull = true;

    controllerMovement controller;

    public enum runStates {
        canRun,
        waitToRun
    }
    public runStates state;
    public float curTimer;
    public float maxWaitTimer = 3f;

    private void Awake() {
        barSprite = GetComponent<Image>();
        barSprite.fillAmount = 1;
    }
    private void Start() {
        canRun = true;
        canRegen = true;
        isFull = true;
        controller = PlayerManager.instance.controllerScript;
    }
    void Update() {

        // Counts down every frame, but only the waitToRun state reads it.
        curTimer -= Time.deltaTime;

        switch (state) {
            case runStates.canRun:
                canRun = true;
                if (controller.isRunning && !PlayerManager.isInteracting) {
                    takeStamina();
                }
                if (canRegen && !controller.isRunning) {
                    // Regenerates 0.12 per second, so an empty bar refills in about 8.3 seconds.
                    // Draining at 0.095 per second empties a full bar in about 10.5 seconds of
                    // running.
                    barSprite.fillAmount += 0.12f * Time.deltaTime;
                }
                // Image.fillAmount is clamped to the range 0 to 1, so draining reaches exactly 0
                // and starts the lockout.
                if(barSprite.fillAmount <= 0f) {
                    curTimer = maxWaitTimer;
                    state = runStates.waitToRun;
                }

                break;

            case runStates.waitToRun:
                
                canRegen = false;
                canRun = false;
                if (curTimer < 0f) {
                    canRegen = true;
                    state = runStates.canRun;
                }
                                
                break;
        }

        if (barSprite.fillAmount < 1) {
            isFull = false;
        }
        else {
            isFull = true;
        }
    }

    void takeStamina() {
        if (barSprite.fillAmount > 0) {
            barSprite.fillAmount -= 0.095f * Time.deltaTime;
        }
    }
}
