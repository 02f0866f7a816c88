/*
 * When the player enters the trigger, it plays a sound if playSound is set, activates activateObj
 * and destroys this object so it fires only once.
 */
using UnityEngine;

public class soundOnTrigger : MonoBehaviour {

    public bool playSound;

    public AudioSource soundFX;

    public GameObject activateObj;

    private void OnTriggerEnter(Collider other) {

        if(other.tag == "Player") {
            if (playSound) {
                soundFX.Play();
            }
            activateObj.SetActive(true);

            Destroy(this.gameObject);
        }

    }
}
