// Engine stand-in (not Unity): navigation, animation, audio, cameras and UI as plain state.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }
    public class AnimatorOverrideController : RuntimeAnimatorController { }

    // Keeps the bools and triggers set on it; no clips are played.
    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        Dictionary<string, int> triggers = new Dictionary<string, int>();
        public RuntimeAnimatorController runtimeAnimatorController;
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        public void SetTrigger(string name) => triggers[name] = TriggerCount(name) + 1;
        /// <summary>Host side: how often a trigger was set.</summary>
        public int TriggerCount(string name) => triggers.TryGetValue(name, out var n) ? n : 0;
        internal override Component CloneRaw()
        {
            var a = (Animator)base.CloneRaw();
            a.bools = new Dictionary<string, bool>(bools); a.triggers = new Dictionary<string, int>(triggers);
            return a;
        }
    }

    // A silent clip with a length.
    public class AudioClip : Object
    {
        public float length { get; private set; }
        /// <summary>Host side: makes a silent placeholder clip.</summary>
        public static AudioClip Create(string name, float length) => new AudioClip { name = name, length = length };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        double endsAt = -1;
        /// <summary>Host side: how often Play or PlayOneShot was called.</summary>
        public int plays;
        public bool isPlaying => Time.unscaledTimeD < endsAt;
        public void Play() { plays++; endsAt = Time.unscaledTimeD + (clip != null ? clip.length : 0); }
        public void Stop() => endsAt = -1;
        public void PlayOneShot(AudioClip oneShot) => plays++;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public static Camera main
        {
            get
            {
                foreach (var g in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    var c = g.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }
}

namespace UnityEngine.AI
{
    // Walks straight toward its destination over the ground plane; no navigation mesh.
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, stoppingDistance;
        public bool updateRotation = true;
        bool stopped;
        public bool hasPath { get; private set; }
        public Vector3 destination { get; private set; }
        public Vector3 velocity { get; private set; }

        public bool isStopped { get => stopped; set { stopped = value; if (value) velocity = Vector3.zero; } }

        public bool SetDestination(Vector3 target)
        {
            if (!enabled) { Debug.LogError("\"SetDestination\" can only be called on an active agent."); return false; }
            destination = target; hasPath = true;
            return true;
        }

        internal void Tick(float dt)
        {
            velocity = Vector3.zero;
            if (!enabled || stopped || !hasPath || dt <= 0) return;
            Vector3 to = destination - transform.position;
            to.y = 0;
            float step = Math.Min(speed * dt, to.magnitude - stoppingDistance);
            if (step <= 0) return;
            velocity = to.normalized * (step / dt);
            transform.position += to.normalized * step;
            if (updateRotation) transform.rotation = Quaternion.LookRotation(to);
        }
    }
}

namespace UnityEngine.Audio
{
    // The using in npc needs the namespace; nothing in it is called.
    public class AudioMixer : Object { }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        float fill = 1;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class Slider : Behaviour
    {
        public float value;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }
}

namespace UnityStandardAssets.CrossPlatformInput
{
    // The using in weaponSwitching needs the namespace; nothing in it is called.
    public static class CrossPlatformInputManager { }
}
