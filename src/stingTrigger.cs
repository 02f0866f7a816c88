/*
 * Plays the sting audio when the player enters, then destroys this trigger object so it plays only
 * once.
 */
using UnityEngine;

public class stingTrigger : MonoBehaviour {

    public AudioSource sting;

    private void OnTriggerEnter(Collider other) {

        if (other.tag == "Player") {

            sting.Play();

            Destroy(this.gameObject);
        }
    }
}
