/*
 * Checks the main menu. mainMenuMusic fades the ambiance in from near 0 to its 0.8 target over
 * about a second. StartGame shows the fade object and switches to "Level1" after between 0.5 and
 * 1.05 s. Quit sets the engine's quit flag.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Scene;

public class MenuTests
{
    MainMenu menu;
    AudioSource music;
    GameObject fade;

    void Build()
    {
        var g = Go("Menu");
        music = g.Sound(60);
        var musicScript = g.Add<mainMenuMusic>(m => { m.ambiance = music; m.ambianceVolume = 0.8f; m.fadeIn = Go("FadeIn", active: false); });
        g.Add<audioManager>();
        fade = Go("Fade", active: false);
        menu = g.Add<MainMenu>(m => { m.fade = fade; m.musicScript = musicScript; });
    }

    [Fact]
    public void MusicFadesInThenStartLoadsTheNextSceneAfterOneSecond()
    {
        // Two scenes are registered so the load started by StartGame has a scene to switch to.
        Start(("MainMenu", Build), ("Level1", () => Go("Level")));
        Engine.Step();
        Assert.True(music.isPlaying);
        Assert.InRange(music.volume, 0f, 0.05f);
        Engine.Run(0.5f);
        // At 0.5 s the volume is about 0.4, half of 0.8, which fits a linear fade over one second.
        Assert.InRange(music.volume, 0.35f, 0.45f);
        Engine.Run(0.6f);
        Assert.Equal(0.8f, music.volume, 3);

        menu.StartGame();
        Assert.True(fade.activeSelf);
        Engine.Run(0.5f);
        // After StartGame the music fades down again, to between 0.3 and 0.5 at 0.5 s, while the
        // old scene is still active.
        Assert.InRange(music.volume, 0.3f, 0.5f);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Engine.Run(0.55f);
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        Start(("MainMenu", Build));
        Engine.Step();
        menu.Quit();
        Assert.True(Engine.quit);
    }
}
