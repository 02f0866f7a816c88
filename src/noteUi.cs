/*
 * While PlayerManager.isInteracting is set and the game is not paused, pressing E closes the
 * linked note. The first time this happens it also hides that note's flare and calls
 * activatePickUp.
 */
using UnityEngine;

public class noteUi : MonoBehaviour
{
    public note noteScript;
    public bool beenRead;

    void Start() {
        beenRead = false;
    }

    void Update()
    {
        if (PlayerManager.isInteracting == true && Input.GetKeyDown(KeyCode.E) && !Pause.isPaused)
        {
            if (!beenRead) {
                noteScript.gameObject.GetComponent<note>().flareObj.SetActive(false);
                noteScript.gameObject.GetComponent<note>().activatePickUp();
                beenRead = true;
            }

            noteScript.stopReading();
        }
    }
}
