/*
 * Eases the attached camera's field of view toward a zoom value while the right mouse button is
 * held, and toward a normal value otherwise, publishing the state in a static flag.
 */
using UnityEngine;

public class camerazoom : MonoBehaviour
{

	public int zoom = 40;
	public int normal = 65;
    public float smooth = 5;

    public static bool isZoomed = false;

    private controllerMovement controllerScript;

    // Start is called before the first frame update
    void Start()
    {
        controllerScript = PlayerManager.instance.controllerScript;
    }
    // Update is called once per frame
    void Update()
    {

        // Zoom is refused while interacting or running, and the flag flips at once even though the
        // field of view only eases toward the target.
        if (Input.GetMouseButton(1) && !PlayerManager.isInteracting && !controllerScript.isRunning)
        {
            // With smooth 5 at 60 fps, each frame closes about 8% of the remaining gap.
            GetComponent<Camera>().fieldOfView = Mathf.Lerp(GetComponent<Camera>().fieldOfView, zoom, Time.deltaTime * smooth);
            isZoomed = true;
        }

        else
        {
            GetComponent<Camera>().fieldOfView = Mathf.Lerp(GetComponent<Camera>().fieldOfView, normal, Time.deltaTime * smooth);
            isZoomed = false;
        }
    }
}
