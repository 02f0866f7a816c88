using UnityEngine;

/// <summary>
/// Camera look that clamps both pitch and yaw, so the player can only turn within a fixed arc
/// around the starting facing.
/// </summary>
public class mouseLookStationary : MonoBehaviour
{
    public float sensitivity = 100f;
    public Transform playerObj; //sets the players position as the object the player will rotate 
    public float xRotationAmmount = 90f;
    public float yRotationAmmount = 90f;
    public LayerMask Mask;
    //ladder
    public static bool lookingUp;
    public static bool lookingAtLadder;
    public float xAxisRotation;
    public float yAxisRotation;

    void Start()
    {
        // Takes the shared static sensitivity, overwriting the inspector value at start.
        sensitivity = changeMouseSensitivity.sensitivity;
        //hides the cursor to the center of the screen  
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
    }

    void Update()
    {
            // While the player is interacting (for example reading a note) the camera ignores
            // mouse input entirely.
            if (PlayerManager.isInteracting)
            {
                return;
            }
            if (!Pause.isPaused)
            {
                //sets the mouse movements
                float mouseX = Input.GetAxis("Mouse X") * sensitivity;
                float mouseY = Input.GetAxis("Mouse Y") * sensitivity;
                //rotates the camera based on mouse movements                                                  
                xAxisRotation -= mouseY;
                yAxisRotation -= mouseX;

                //stops the player from looking to far up and down
                xAxisRotation = Mathf.Clamp(xAxisRotation, -xRotationAmmount, xRotationAmmount);
                // Yaw is clamped too, so with 90 the body can turn at most 90 degrees either side
                // of its start.
                yAxisRotation = Mathf.Clamp(yAxisRotation, -yRotationAmmount, yRotationAmmount);
                //rotates the player
                transform.localRotation = Quaternion.Euler(xAxisRotation, 0f, 0f);
                // Yaw is negated here because it was built by subtracting mouse X, which keeps
                // moving the mouse right turning the view right.
                playerObj.transform.rotation = Quaternion.Euler(0f, -yAxisRotation, 0f);
            }
        }
}
