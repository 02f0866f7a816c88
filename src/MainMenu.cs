using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    public GameObject fade;
    public mainMenuMusic musicScript;
    void Start()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        // Time.timeScale is global and carries across scene loads. At 0, the WaitForSeconds in
        // Level1 would never finish.
        Time.timeScale = 1f;
    }

    // Function to be called on play button click
    public void StartGame()
    {
        StartCoroutine(Level1());
        musicScript.fadeOut();
        fade.SetActive(true);
    }

    // Function to be called on quit button click
    public void Quit()
    {
        Application.Quit();
    }

    IEnumerator Level1()
    {
        yield return new WaitForSeconds(1f);
        // Loads the next scene in build order, so the first level must come right after this menu
        // in the build settings.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
}
