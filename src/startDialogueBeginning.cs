/*
 * At scene start, marks the player as interacting, locks and hides the cursor, and hides the HUD
 * unless this is a cutscene. After waitForFade seconds it starts the dialogue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class startDialogueBeginning : MonoBehaviour {

    public float waitForFade = 0.5f;
    public Dialogue dialogueScript;

    public bool isCutscene = true;
    public GameObject hud;

    void Start() {
        PlayerManager.isInteracting = true;

        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;

        if (!isCutscene) {
            hud.SetActive(false);
        }

        StartCoroutine("waitToStartDialogue");
    }

    IEnumerator waitToStartDialogue() {
        
        yield return new WaitForSeconds(waitForFade);
        dialogueScript.startDialogue();
    }

}
