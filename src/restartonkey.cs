using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Reloads the active scene by name, either from F2 or from a UI call.
/// </summary>
public class restartonkey : MonoBehaviour {

    private void Update() {
        // GetKeyDown is true only on the frame F2 goes down, so holding it reloads once.
        if (Input.GetKeyDown(KeyCode.F2)) {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
    }

    public void restart() {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
