using UnityEngine;

/// <summary>
/// Camera look: mouse Y pitches this transform within ±90 degrees and mouse X turns the player
/// body, with no yaw clamp.
/// </summary>
public class mouseLook : MonoBehaviour
{
    public float sensitivity = 100f;
    public Transform playerBody; //the player object the mouse turns left and right
    public float xAxisRotation;

    void Start()
    {
        // Takes the shared static sensitivity, as mouseLookStationary does.
        sensitivity = changeMouseSensitivity.sensitivity;
        //hides the cursor to the center of the screen
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
    }

    void Update()
    {
        // The camera ignores the mouse while interacting or paused.
        if (PlayerManager.isInteracting || Pause.isPaused)
        {
            return;
        }
        float mouseX = Input.GetAxis("Mouse X") * sensitivity;
        float mouseY = Input.GetAxis("Mouse Y") * sensitivity;

        //stops the player from looking to far up and down
        xAxisRotation = Mathf.Clamp(xAxisRotation - mouseY, -90f, 90f);
        transform.localRotation = Quaternion.Euler(xAxisRotation, 0f, 0f);
        playerBody.Rotate(Vector3.up * mouseX);
    }
}
