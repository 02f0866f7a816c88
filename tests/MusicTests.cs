/*
 * Tests audioManager.fade and the components that carry music across scene loads. The first test
 * shows fade waiting, then moving volume linearly to a target. The second shows that kept ambiance
 * is not doubled when a scene is loaded again, and that it fades out while another track fades in.
 */
using UnityEngine;
using Xunit;
using static Scene;

public class MusicTests
{
    [Fact]
    public void FadeMovesVolumeLinearlyAfterItsWait()
    {
        audioManager manager = null; AudioSource music = null, gone = null;
        Start(() => { manager = Go("Audio").Add<audioManager>(); music = Go("Music").Sound(); gone = Go("Gone").Sound(); });
        // The volume holds at 1 through the 1 s wait, then falls linearly over 2 s toward 0. That
        // gives 0.5 at 2.0 s elapsed and 0 at 3.0 s.
        manager.StartCoroutine(manager.fade(music, 2, 0, 1));
        // This fade targets a source destroyed at once, and the other fade still has to run to its
        // end.
        manager.StartCoroutine(manager.fade(gone, 1, 0, 0.5f));
        Object.Destroy(gone.gameObject);
        Engine.Run(0.9f);
        Assert.Equal(1f, music.volume);
        Engine.Run(1.1f);
        Assert.Equal(0.5f, music.volume, 1);
        Engine.Run(1);
        Assert.Equal(0f, music.volume);
    }

    /// <summary>
    /// Builds a tagged music object that survives scene loads through dontDestroyOnLoad. It carries
    /// destroyIfAudioPlaying, with isAmbiance set when the tag is "ambiance".
    /// </summary>
    static void Music(string tag, float volume = 1)
    {
        var g = Go("Music", tag: tag);
        g.Sound(100).volume = volume;
        g.Add<dontDestroyOnLoad>();
        g.Add<destroyIfAudioPlaying>(d => d.isAmbiance = tag == "ambiance");
    }

    [Fact]
    public void KeptMusicIsNotDoubledAndTaggedMusicFadesOut()
    {
        AudioSource fadeIn = null;
        Start(("A", () => Music("ambiance")), ("B", () =>
        {
            Music("ambiance");
            Manager(Go("Player"));
            Go("Quiet").Add<destroyPlayingAudio>(d => d.destroyAmbiance = true);
            fadeIn = Go("Drums").Sound();
            fadeIn.volume = 0;
            fadeIn.gameObject.Add<audioManager>();
            fadeIn.gameObject.Add<fadeInAudio>(f => { f.audiosource = fadeIn; f.volume = 0.6f; f.fadeTime = 1; });
        }));
        Engine.Step();
        var kept = GameObject.Find("Music");
        // Loading scene B makes a second "ambiance" object; after two steps only the kept one from
        // scene A is left.
        UnityEngine.SceneManagement.SceneManager.LoadScene(1);
        Engine.Step();
        Engine.Step();
        Assert.Single(GameObject.FindGameObjectsWithTag("ambiance"));
        Assert.Same(kept, GameObject.FindGameObjectWithTag("ambiance"));
        // destroyPlayingAudio brings the kept ambiance to 0, while fadeInAudio lifts Drums from 0
        // to 0.6 within its 1 s fadeTime.
        Engine.Run(1.1f);
        Assert.Equal(0f, kept.GetComponent<AudioSource>().volume);
        Assert.Equal(0.6f, fadeIn.volume, 3);
    }
}
