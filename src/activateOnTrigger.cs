using UnityEngine;

public class activateOnTrigger : MonoBehaviour
{
    // sets object active onlnce player enters collider
    public GameObject setActiveObj;

    /// <summary>
    /// One-shot trigger: the trigger object destroys itself after activating its target.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            setActiveObj.SetActive(true);
            Destroy(gameObject);
        }
    }
}
