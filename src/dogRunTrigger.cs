/*
 * When the player enters this trigger, sends the dog running to its point and destroys the trigger
 * so it fires once.
 */
using UnityEngine;

public class dogRunTrigger : MonoBehaviour
{
    public dogController dogScript;
    private void OnTriggerEnter(Collider other) {
        if(other.tag == "Player")
        {
            dogScript.runToPlace();
            Destroy(gameObject);
        }
    }
}
