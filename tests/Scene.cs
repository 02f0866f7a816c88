using System;
using UnityEngine;
using Xunit;

// The game keeps statics, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Builds test scenes in code, as a scene file would, and drives frames.</summary>
static class Scene
{
    /// <summary>Starts a fresh engine with the given scenes (name, builder) in build order, the first loaded.</summary>
    public static void Start(params (string name, Action build)[] scenes)
    {
        Engine.Reset();
        // Statics that a scene without their owner would otherwise keep from an earlier test.
        staminaBar.canRun = staminaCount.canRun = true;
        Pause.isPaused = playerHealth.playerIsDead = crouch.isCrouching = PlayerManager.isInteracting = false;
        foreach (var s in scenes) Engine.AddScene(s.name, s.build);
        Engine.Load(0);
    }

    public static void Start(Action build) => Start(("Test", build));

    public static GameObject Go(string name, Transform parent = null, Vector3 position = default, string tag = null, bool active = true)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent, false);
        g.transform.localPosition = position;
        if (tag != null) g.tag = tag;
        g.SetActive(active);
        return g;
    }

    public static T Add<T>(this GameObject g, Action<T> set = null) where T : Component, new()
    {
        var c = g.AddComponent<T>();
        set?.Invoke(c);
        return c;
    }

    public static AudioSource Sound(this GameObject g, float length = 0.5f) => g.Add<AudioSource>(a => a.clip = AudioClip.Create(g.name, length));

    /// <summary>Holds the keys for one frame, then lets go of them.</summary>
    public static void Press(params KeyCode[] keys)
    {
        Engine.Hold(keys);
        Engine.Step();
        Engine.Hold();
        Engine.Step();
    }

    /// <summary>A PlayerManager with its player object, as every level has.</summary>
    public static PlayerManager Manager(GameObject player, Action<PlayerManager> set = null)
    {
        var pm = Go("PlayerManager").Add<PlayerManager>(m =>
        {
            m.player = player; m.enableFadeIn = false;
            m.audioManagerScript = m.gameObject.AddComponent<audioManager>();
        });
        set?.Invoke(pm);
        return pm;
    }
}
