using UnityEngine;

/// <summary>
/// Keeps this object at the offset from the target it had at Start.
/// </summary>
public class followObject : MonoBehaviour
{

    public Transform follow;

    private Vector3 offset;

    // Start is called before the first frame update
    void Start()
    {
        if (follow != null)
        {
            // If follow is null at Start, the offset stays zero, so setting it later snaps onto
            // the target.
            offset = transform.position - follow.position;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (follow != null)
        {
            // Writes a world-space sum into localPosition, so this matches only when the object
            // has no parent or a parent at the origin.
            transform.localPosition = follow.position + offset;
        }
    }
}
