using UnityEngine;

public class InitialAddForce : MonoBehaviour
{
    public float Force = 300;
    
    void Start()
    {
        // Adds a single upward push of Force in the default force mode on the first frame. The
        // result depends on the Rigidbody's mass.
        gameObject.GetComponent<Rigidbody>().AddForce(Vector3.up * Force);
    }
}
