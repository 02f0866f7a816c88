/*
 * Pushes non-kinematic rigidbodies that the character controller walks into. The horizontal push
 * speed is 6 while running and 4 otherwise.
 */
using UnityEngine;

public class rigidbodyCollision : MonoBehaviour {

    public controllerMovement controller;
    private float moveStrenght = 6f;

    private void Update()
    {
        if (controller.isRunning) {
            moveStrenght = 6f;
        } else {
            moveStrenght = 4f;
        }
    }

    void OnControllerColliderHit(ControllerColliderHit hit) {
        Rigidbody rb = hit.collider.GetComponent<Rigidbody>();

        if (rb == null || rb.isKinematic) {
            return;
        }

        // Hits made while moving steeply downward, such as landing on top of a body, push nothing.
        if (hit.moveDirection.y < -0.3) {
            return;
        }

        Vector3 pushDir = new Vector3(hit.moveDirection.x, 0, hit.moveDirection.z);
        // Velocity is replaced rather than added to, so the body's vertical speed also becomes
        // zero.
        rb.velocity = pushDir * moveStrenght;

    }

}
