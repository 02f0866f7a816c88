/*
 * Tests Pause. Escape toggles the static Pause.isPaused, the time scale, the cursor, the HUD and
 * the crosshair, and reopens the pause menu on its main page. restartmap reloads the level and
 * returnToMainMenu loads the menu. A dead player cannot pause, and quit sets the engine's quit
 * flag.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Scene;

public class PauseTests
{
    Pause pause;
    GameObject ui, main, controls, hud, crosshair;

    void Build()
    {
        ui = Go("PauseUI", active: false);
        main = Go("Main", ui.transform);
        controls = Go("Controls", ui.transform);
        hud = Go("HUD", active: false);
        crosshair = Go("Crosshair");
        pause = Go("Pause").Add<Pause>(p => { p.PauseUI = ui; p.pauseMainMenu = main; p.pauseControlsMenu = controls; p.hudUI = hud; p.crosshair = crosshair; });
        Go("Player").Add<playerHealth>();
    }

    [Fact]
    public void EscapePausesAndResumes()
    {
        // The level is scene index 1 behind a menu scene, so restart and return-to-menu both have
        // a scene to load.
        Start(("MainMenu", () => Go("Menu")), ("Level1", Build));
        Engine.Load(1);
        Engine.Step();
        // On start in the level, the hidden HUD is shown and the cursor is locked.
        Assert.True(hud.activeSelf);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);

        // The controls page is opened first to show that pausing hides it and shows the main page.
        controls.SetActive(true);
        Press(KeyCode.Escape);
        Assert.True(Pause.isPaused);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Cursor.visible);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.False(hud.activeSelf);
        Assert.False(crosshair.activeSelf);
        Assert.True(ui.activeSelf && main.activeSelf && !controls.activeSelf);

        Press(KeyCode.Escape);
        Assert.False(Pause.isPaused);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(hud.activeSelf && crosshair.activeSelf && !ui.activeSelf);

        var oldHud = hud;
        pause.restartmap();
        Engine.Step();
        // Restarting reloads the scene, so the old HUD object is destroyed and compares equal to
        // null.
        Assert.True(oldHud == null);

        pause.returnToMainMenu();
        Engine.Step();
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void NoPauseOnceDeadAndQuitEnds()
    {
        Start(Build);
        Engine.Step();
        // playerIsDead is static, so setting it directly is enough to block Escape.
        playerHealth.playerIsDead = true;
        Press(KeyCode.Escape);
        Assert.False(Pause.isPaused);
        pause.quit();
        Assert.True(Engine.quit);
    }
}
