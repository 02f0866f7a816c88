/*
 * Holds the health amount this pickup restores; interactRaycast reads it when the pickup is taken.
 */
using UnityEngine;

public class hpPickUp : MonoBehaviour
{

    public float hpValue;

}
