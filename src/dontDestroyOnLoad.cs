using UnityEngine;

/// <summary>
/// Keeps this object alive when scenes change. Called in Start, so it happens one frame after
/// Awake.
/// </summary>
public class dontDestroyOnLoad : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }
}
