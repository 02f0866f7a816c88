using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Destroys this GameObject timeTo seconds after Start.
/// </summary>
public class destroyOnTimer : MonoBehaviour
{
    public float timeTo;
    
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine("timeToDestroy");
    }

    IEnumerator timeToDestroy(){
        yield return new WaitForSeconds(timeTo);
        Destroy(gameObject);
    }
}
