using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Pause menu; isPaused is static so weapon scripts can check it without a reference.
/// </summary>
public class Pause : MonoBehaviour
{

    public static bool isPaused;

    public GameObject PauseUI;
    public GameObject pauseMainMenu;
    public GameObject pauseControlsMenu;
    public GameObject hudUI;

    // crosshair script
    public GameObject crosshair;

    void Awake()
    {
        hudUI.SetActive(true);
    }

    void Start()
    {
        // start paused to false
        isPaused = false;
        // gameplay resume
        Time.timeScale = 1f;

        // resumes cutting cursor/crosshair off
        Cursor.visible = false;
        // Static isPaused survives scene reloads, so it and timeScale are reset here on every
        // scene start.
        Cursor.lockState = CursorLockMode.Locked;

        // starts in main menu, and not in a submenu
        pauseMainMenu.SetActive(true);
        pauseControlsMenu.SetActive(false);
    }

    void Update()
    {
        // Escape key pauses game, only when player not dead
        if (playerHealth.playerIsDead == false)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (isPaused)
                {
                    ResumeGame();
                }
                else
                {
                    PauseGame();
                    // Always reopens on the main pause page, not whatever submenu was left open.
                    pauseMainMenu.SetActive(true);
                    pauseControlsMenu.SetActive(false);
                }
            }
        }
    }

    // continue pause system, with the other two
    void PauseGame()
    {
        isPaused = true;
        PauseUI.SetActive(true);

        // brings cursor back and crosshair back if player pauses
        crosshair.SetActive(false);
        hudUI.SetActive(false);
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;

        // timeScale 0 freezes WaitForSeconds coroutines and deltaTime, but Update and Input still
        // run.
        Time.timeScale = 0f;
    }

    // resumes playing game
    public void ResumeGame()
    {
        isPaused = false;
        PauseUI.SetActive(false);

        // returns ui
        if (PlayerManager.isInteracting == false)
        {
            hudUI.SetActive(true);
        }

        // disables cursor and crosshair, so player does not see cursor during gameplay
        crosshair.SetActive(true);
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
        Time.timeScale = 1f;
    }

    // reloads the current scene
    public void restartmap()
    {
        // timeScale must be restored before loading, because it is global and not reset by a scene
        // load.
        Time.timeScale = 1f;
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        PauseUI.SetActive(false);
        isPaused = false;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    // takes player back to main menu
    public void returnToMainMenu()
    {
        Time.timeScale = 1f;
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        isPaused = false;
        SceneManager.LoadScene("MainMenu");
    }

    // quits game
    public void quit()
    {
        Application.Quit();
    }


}
