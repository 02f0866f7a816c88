/*
 * Parents the player to this object while the player is inside its trigger and unparents it on
 * exit, so the player moves along with this object.
 */
using UnityEngine;

public class parentPlayer : MonoBehaviour
{
    private Transform Player;
    void Start()
    {
        Player = PlayerManager.instance.player.transform;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            Player.parent = this.transform;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            Player.parent = null;
        }
    }
}
