/*
 * Exposes a Camera reference in a public field for other components to read.
 */
using UnityEngine;

public class cameraRef : MonoBehaviour
{
    public Camera cam;
}
