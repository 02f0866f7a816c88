using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Reloads the active scene by name, either from F2 or from a UI call.
/// </summary>
public class restartonkey : MonoBehaviour {

    private void Update() {
        // GetKey is true on every held frame, so holding F2 keeps asking for a reload.
        if (Input.GetKey(KeyCode.F2)) {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
    }

    public void restart() {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
