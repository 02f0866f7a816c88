using UnityEngine;

/// <summary>
/// Turns this object to face the player around the vertical axis only.
/// </summary>
public class billboard : MonoBehaviour
{
    public Transform player;
    // Start is called before the first frame update
    void Start()
    {
        
        player = PlayerManager.instance.player.transform;
    }

    // Update is called once per frame
    void Update()
    {
        transform.LookAt(player.position);
        // Keeps only yaw, so the object stays upright when the player is above or below it.
        transform.rotation = Quaternion.Euler(0f, transform.rotation.eulerAngles.y, 0f);
    }
}
