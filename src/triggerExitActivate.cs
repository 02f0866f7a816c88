/*
 * Activates obj whenever the player leaves this trigger. The object is kept, so every exit repeats
 * the activation.
 */
using UnityEngine;

public class triggerExitActivate : MonoBehaviour {

    public GameObject obj;

    private void OnTriggerExit(Collider other) {

        if(other.tag == "Player") {
            obj.SetActive(true);
        }

    }
}
