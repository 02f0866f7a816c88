/*
 * Pushes the Rigidbody once along the object's own backward direction at start.
 */
using UnityEngine;

public class InitialAddForceBackwards : MonoBehaviour
{
    public float Force;
    void Start()
    {
        gameObject.GetComponent<Rigidbody>().AddForce(-transform.forward * Force);
    }
}
