/*
 * Runs a cutscene sequence. NPC sight is zeroed at start, and the dialogue begins after
 * activateTextTime seconds. activate, called from elsewhere, equips the pistol with its sound and
 * returns control to the player. Then, 0.35 seconds later, it turns on the flashlight and gives
 * each NPC a sight radius of 10.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class textCutScene : MonoBehaviour {

    public Dialogue dialogueScript;

    public GameObject playerPistolObj;
    public AudioSource pistolEquipSFX;

    public animationToPlayerTransition animToPlayerTransitionScript;
    public toggleflashlight flashLightScript;

    public npc[] npcScripts;

    public float activateTextTime = 5.0f;


    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine("waitToActivateText");
        foreach (npc npc in npcScripts) {
            // A fovRadius of 0 keeps the NPCs from noticing the player until waitToActivateNPCs
            // restores it.
            npc.fovRadius = 0;
        }
    }

    public void activate() {

        pistolEquipSFX.Play();
        playerPistolObj.SetActive(true);
        animToPlayerTransitionScript.enablePlayer();
        StartCoroutine("waitToActivateNPCs");
    }

    IEnumerator waitToActivateText() {
        
            yield return new WaitForSeconds(activateTextTime);
            dialogueScript.startDialogue();
    }
    IEnumerator waitToActivateNPCs() {

        yield return new WaitForSeconds(0.35f);
        flashLightScript.turnOnFlashLight();
        foreach (npc npc in npcScripts) {
            npc.fovRadius = 10;
        }
    }
}
