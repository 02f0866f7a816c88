// Engine stand-in (not Unity): the host loop. It keeps the scene, runs the message lifecycle,
// coroutines, time, input and scene loading; the host (tests, example) steps frames with it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> routines = new List<Coroutine>();
        internal static List<(Object obj, double at)> destroyQueue = new List<(Object, double)>();
        internal static List<MonoBehaviour> pending = new List<MonoBehaviour>();
        internal static int deferring;
        internal static List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static int activeScene = -1, sceneToLoad = -1;
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), heldBefore = new HashSet<KeyCode>(), hostHeld = new HashSet<KeyCode>();
        internal static float mouseX, mouseY, scroll, nextMouseX, nextMouseY, nextScroll;
        internal static int fixedSteps;
        static double fixedAccum;
        public static bool quit;
        internal static List<string> log = new List<string>();

        /// <summary>Forgets every scene, object and input; time starts again at 0.</summary>
        public static void Reset()
        {
            objects.Clear(); routines.Clear(); destroyQueue.Clear(); pending.Clear(); scenes.Clear(); log.Clear();
            held.Clear(); heldBefore.Clear(); hostHeld.Clear();
            deferring = 0; activeScene = sceneToLoad = -1; quit = false; fixedAccum = 0; fixedSteps = 0;
            mouseX = mouseY = scroll = nextMouseX = nextMouseY = nextScroll = 0;
            Time.timeD = Time.unscaledTimeD = 0; Time.deltaTime = 0; Time.timeScale = 1; Time.frameCount = 0;
            Cursor.lockState = CursorLockMode.None; Cursor.visible = true;
            Random.rng = new System.Random(1);
            Physics.Reset();
        }

        /// <summary>Registers a scene in build order: a name and the code that builds it.</summary>
        public static void AddScene(string name, Action build) => scenes.Add((name, build));

        /// <summary>Loads a registered scene now, as the player starting the game would.</summary>
        public static void Load(int index) { sceneToLoad = index; SwapScene(); }

        /// <summary>Builds objects as a scene file would: Awake and OnEnable come once all are made.</summary>
        public static void Build(Action build)
        {
            deferring++;
            try { build(); } finally { deferring--; }
            if (deferring == 0) FlushPending();
        }

        /// <summary>A GameObject kept out of the scene, for Instantiate to copy in.</summary>
        public static GameObject Prefab(string name) => new GameObject(name) { prefab = true };

        /// <summary>The keys and mouse buttons held from the next frame on.</summary>
        public static void Hold(params KeyCode[] keys) { hostHeld.Clear(); hostHeld.UnionWith(keys); }

        /// <summary>Mouse and scroll movement for the next frame only.</summary>
        public static void Mouse(float dx, float dy, float scrollDelta = 0) { nextMouseX = dx; nextMouseY = dy; nextScroll = scrollDelta; }

        /// <summary>Runs 60 frames a second until the given real time has passed.</summary>
        public static void Run(float seconds)
        {
            double end = Time.unscaledTimeD + seconds - 1e-6;
            while (Time.unscaledTimeD < end && !quit) Step();
        }

        /// <summary>Runs one frame.</summary>
        public static void Step(float dt = 1f / 60)
        {
            Time.frameCount++;
            Time.unscaledTimeD += dt;
            Time.deltaTime = dt * Time.timeScale; Time.timeD += Time.deltaTime;
            heldBefore = new HashSet<KeyCode>(held); held = new HashSet<KeyCode>(hostHeld);
            mouseX = nextMouseX; mouseY = nextMouseY; scroll = nextScroll;
            nextMouseX = nextMouseY = nextScroll = 0;

            foreach (var mb in Scripts()) if (!mb.started && Running(mb)) { mb.started = true; Send(mb, "Start"); }

            fixedAccum += Time.deltaTime;
            while (fixedAccum >= Time.fixedDeltaTime - 1e-6)
            {
                fixedAccum -= Time.fixedDeltaTime;
                float frameDelta = Time.deltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                fixedSteps++;
                Call("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                Resume(c => c.wait is WaitForFixedUpdate && fixedSteps > c.fixedAtYield);
                Time.deltaTime = frameDelta;
            }

            Call("Update");
            foreach (var agent in objects.Where(g => g.inScene && g.activeInHierarchy).SelectMany(g => g.GetComponents<AI.NavMeshAgent>()).ToList())
                agent.Tick(Time.deltaTime);
            Resume(c => Time.frameCount > c.frameAtYield && (c.wait is WaitForSeconds ? Time.timeD >= c.resumeAt : !(c.wait is WaitForFixedUpdate || c.wait is WaitForEndOfFrame)));
            Call("LateUpdate");
            Resume(c => c.wait is WaitForEndOfFrame);

            foreach (var d in destroyQueue.Where(d => Time.timeD >= d.at - 1e-9).ToList())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.obj);
            }
            routines.RemoveAll(c => c.done);
            if (sceneToLoad >= 0) SwapScene();
        }

        static IEnumerable<MonoBehaviour> Scripts() => objects.Where(g => g.inScene && g.activeInHierarchy)
            .SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        static bool Running(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.gameObject.inScene && mb.gameObject.activeInHierarchy;
        static void Call(string message) { foreach (var mb in Scripts()) if (mb.started && Running(mb)) Send(mb, message); }

        static void SwapScene()
        {
            int index = sceneToLoad;
            sceneToLoad = -1;
            foreach (var g in objects.Where(g => g.inScene && g.transform.parent == null && !g.keep).ToList()) DestroyNow(g);
            activeScene = index;
            Build(scenes[index].build);
        }

        internal static Scene ActiveScene => new Scene(activeScene >= 0 ? scenes[activeScene].name : "", activeScene);

        internal static void RequestLoad(int index, string what)
        {
            if (index >= 0 && index < scenes.Count) sceneToLoad = index;
            else Debug.LogError("Scene '" + what + "' couldn't be loaded because it has not been added to the build settings");
        }

        // The scripts under g that are active in the hierarchy.
        internal static List<MonoBehaviour> Live(GameObject g) => g.GetComponentsInChildren<MonoBehaviour>().ToList();

        static void FlushPending()
        {
            var list = pending.ToList();
            pending.Clear();
            foreach (var mb in list) if (mb.gameObject.inScene && mb.gameObject.activeInHierarchy) Activate(mb);
        }

        internal static void Activate(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
            if (mb.enabled && !mb.onEnabled && mb.gameObject.activeInHierarchy) { mb.onEnabled = true; Send(mb, "OnEnable"); }
        }

        internal static void Deactivate(MonoBehaviour mb)
        {
            if (mb.onEnabled) { mb.onEnabled = false; Send(mb, "OnDisable"); }
            if (!mb.gameObject.activeInHierarchy || mb.destroyed) foreach (var c in routines) if (c.owner == mb) c.done = true;
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject g)
            {
                foreach (Transform child in g.transform) DestroyNow(child.gameObject);
                foreach (var c in g.components.ToList()) DestroyNow(c);
                g.transform.parent?.children.Remove(g.transform);
                g.destroyed = true;
                objects.Remove(g);
            }
            else if (obj is Component c)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb) { Deactivate(mb); if (mb.awoken) Send(mb, "OnDestroy"); }
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out var found)) return found;
            MethodInfo m = null;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            return methods[(type, name, args)] = m;
        }

        /// <summary>Calls a message on a script by name, as Unity does, if the script has it.</summary>
        internal static void Send(MonoBehaviour mb, string message, params object[] args)
        {
            var m = FindMethod(mb.GetType(), message, args.Length);
            if (m == null) return;
            try { m.Invoke(mb, args.Length == 0 ? null : args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        internal static void SendToObject(GameObject g, string message, object arg)
        {
            foreach (var mb in g.components.OfType<MonoBehaviour>().ToList()) if (!mb.destroyed) Send(mb, message, arg);
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, root = routine, methodName = name };
            c.stack.Push(routine);
            routines.Add(c);
            c.Advance();
            return c;
        }

        static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (var c in routines.ToList())
                if (!c.done && ready(c)) c.Advance();
        }

        // Instantiate: copies the tree, fields and all, pointing references inside it at the copies.
        internal static T Copy<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<Object, Object>();
            deferring++;
            GameObject copy;
            try
            {
                copy = CopyTree(source, null, map);
                copy.name = source.name + "(Clone)";
                copy.transform.position = position ?? source.transform.position;
                copy.transform.rotation = rotation ?? source.transform.rotation;
                foreach (var c in map.Values.OfType<Component>()) RemapFields(c, c.GetType(), map);
                pending.AddRange(map.Values.OfType<MonoBehaviour>());
            }
            finally { deferring--; }
            if (deferring == 0) FlushPending();
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject g, Transform parent, Dictionary<Object, Object> map)
        {
            var c = new GameObject(g.name) { tag = g.tag, layer = g.layer, activeField = g.activeField };
            c.transform.SetParent(parent, false);
            c.transform.localPosition = g.transform.localPosition;
            c.transform.localRotation = g.transform.localRotation;
            map[g] = c; map[g.transform] = c.transform;
            foreach (var comp in g.components.Where(x => !(x is Transform)))
            {
                var k = comp.CloneRaw();
                k.gameObject = c;
                c.components.Add(k);
                map[comp] = k;
            }
            foreach (Transform child in g.transform) CopyTree(child.gameObject, c.transform, map);
            return c;
        }

        static void RemapFields(object target, Type type, Dictionary<Object, Object> map)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.FieldType.IsValueType && f.FieldType != typeof(string))
                        f.SetValue(target, Remap(f.GetValue(target), map));
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case Array a:
                    var arr = (Array)a.Clone();
                    for (int i = 0; i < arr.Length; i++) arr.SetValue(Remap(arr.GetValue(i), map), i);
                    return arr;
                case IList list when v.GetType().IsGenericType:
                    var copy = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var item in list) copy.Add(Remap(item, map));
                    return copy;
            }
            if (v.GetType().IsDefined(typeof(SerializableAttribute), false) && v.GetType().Assembly != typeof(object).Assembly)
            {
                var clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
                RemapFields(clone, clone.GetType(), map);
                return clone;
            }
            return v;
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal double resumeAt;
        internal int frameAtYield, fixedAtYield;
        internal bool done;

        // Runs to the next yield; a yielded IEnumerator runs nested, a yielded Coroutine is waited for.
        internal void Advance()
        {
            while (!done)
            {
                if (wait is Coroutine inner && !inner.done) return;
                var top = stack.Peek();
                if (!top.MoveNext())
                {
                    stack.Pop();
                    if (stack.Count == 0) done = true;
                    continue;
                }
                wait = top.Current;
                if (wait is IEnumerator nested) { stack.Push(nested); continue; }
                frameAtYield = Time.frameCount; fixedAtYield = Engine.fixedSteps;
                if (wait is WaitForSeconds w) resumeAt = Time.timeD + w.seconds;
                return;
            }
        }
    }

    public static class Time
    {
        internal static double timeD, unscaledTimeD;
        public static float deltaTime { get; internal set; }
        public static float time => (float)timeD;
        /// <summary>
        /// Fixed at 0.02 and read-only in this stub; in Unity it is a settable property whose
        /// default is 0.02.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        public static float timeScale = 1;
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode
    {
        /// <summary>
        /// Only these keys exist in this stub, so parsing any other Unity key name throws
        /// ArgumentException; Unity's KeyCode has many more keys.
        /// </summary>
        Escape, Space, Alpha1, Alpha2, Alpha3, Alpha4,
        A, D, E, F, K, L, Q, R, S, W, F2,
        LeftShift, LeftControl, Mouse0, Mouse1
    }

    public static class Input
    {
        static KeyCode Key(string name) => (KeyCode)Enum.Parse(typeof(KeyCode), name.Replace(" ", ""), true);
        /// <summary>
        /// Unity reads its buttons from the Input Manager, where the default Fire1 also includes
        /// left ctrl; here Fire1 is only Mouse0 and Jump is only Space. Any other name throws, as
        /// Unity does for a button that is not set up.
        /// </summary>
        static KeyCode Button(string name) => name == "Fire1" ? KeyCode.Mouse0 : name == "Jump" ? KeyCode.Space
            : throw new ArgumentException("Input Button " + name + " is not setup.");
        static bool Down(KeyCode k) => Engine.held.Contains(k) && !Engine.heldBefore.Contains(k);
        static bool Up(KeyCode k) => !Engine.held.Contains(k) && Engine.heldBefore.Contains(k);

        public static bool GetKey(KeyCode k) => Engine.held.Contains(k);
        public static bool GetKeyDown(KeyCode k) => Down(k);
        public static bool GetKeyDown(string name) => Down(Key(name));
        public static bool GetKeyUp(KeyCode k) => Up(k);
        public static bool GetButton(string name) => Engine.held.Contains(Button(name));
        public static bool GetButtonDown(string name) => Down(Button(name));
        public static bool GetButtonUp(string name) => Up(Button(name));
        public static bool GetMouseButton(int button) => Engine.held.Contains(KeyCode.Mouse0 + button);

        /// <summary>
        /// This stub returns the same value as GetAxis; in Unity GetAxis smooths keyboard axes over
        /// time and GetAxisRaw does not.
        /// </summary>
        public static float GetAxisRaw(string name) => GetAxis(name);
        /// <summary>
        /// Horizontal and Vertical jump at once to -1, 0 or 1 from A/D and W/S alone, with no arrow
        /// keys and no smoothing, unlike Unity's defaults. The mouse axes return the host's delta
        /// unchanged for one frame.
        /// </summary>
        public static float GetAxis(string name)
        {
            float Pair(KeyCode plus, KeyCode minus) => (GetKey(plus) ? 1 : 0) - (GetKey(minus) ? 1 : 0);
            switch (name)
            {
                case "Horizontal": return Pair(KeyCode.D, KeyCode.A);
                case "Vertical": return Pair(KeyCode.W, KeyCode.S);
                case "Mouse X": return Engine.mouseX;
                case "Mouse Y": return Engine.mouseY;
                case "Mouse ScrollWheel": return Engine.scroll;
            }
            throw new ArgumentException("Input Axis " + name + " is not setup.");
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; }
        public int buildIndex { get; }
        public Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => Engine.ActiveScene;
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestLoad(sceneBuildIndex, sceneBuildIndex.ToString());
        public static void LoadScene(string sceneName) => Engine.RequestLoad(Engine.scenes.FindIndex(s => s.name == sceneName), sceneName);
    }
}
