/*
 * Pressing K loads the scene after the active one in build order, and pressing L loads the one
 * before it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class nextMapOnKey : MonoBehaviour
{
    void Update() {
        if (Input.GetKeyDown(KeyCode.K)) {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
        }
        if (Input.GetKeyDown(KeyCode.L)) {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex - 1);
        }
    }
}
