// Engine stand-in (not Unity): objects, components, transforms and the attributes src/ uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string objName = "";
        internal bool destroyed;
        public virtual string name { get => objName; set => objName = value; }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object ob ? this == ob : o == null && destroyed;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => Engine.Copy(original, position, rotation);
        public static void Destroy(Object obj, float t = 0) { if (obj != null) Engine.destroyQueue.Add((obj, Time.timeD + t)); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Here the root of the hierarchy is marked to keep even when target sits under a
            // parent, whereas Unity only honours DontDestroyOnLoad for root objects and logs a
            // warning otherwise.
            go.transform.root.gameObject.keep = true;
        }
    }

    public sealed class GameObject : Object
    {
        /// <summary>
        /// Any string is accepted as a tag here; Unity throws when a tag that is not defined in the
        /// project is assigned.
        /// </summary>
        public string tag = "Untagged";
        public int layer;
        internal bool activeField = true, keep, prefab;
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public GameObject gameObject => this;

        /// <summary>
        /// A GameObject made without a name is called "GameObject" in this stub, whereas Unity
        /// names it "New Game Object".
        /// </summary>
        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf => activeField;
        public bool activeInHierarchy => activeField && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool inScene => !destroyed && !transform.root.gameObject.prefab;

        public void SetActive(bool value)
        {
            if (activeField == value) return;
            var before = Engine.Live(this);
            activeField = value;
            if (!inScene || Engine.deferring > 0) return;
            if (value) foreach (var mb in Engine.Live(this)) Engine.Activate(mb);
            else foreach (var mb in before) Engine.Deactivate(mb);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            // As Unity serializes them, a script's public arrays and lists start empty, not null.
            foreach (var f in typeof(T).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
                if (f.GetValue(c) == null && (f.FieldType.IsArray || f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)))
                    f.SetValue(c, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
            if (c is MonoBehaviour mb && inScene)
            {
                if (Engine.deferring > 0) Engine.pending.Add(mb);
                else if (activeInHierarchy) Engine.Activate(mb);
            }
            return c;
        }

        public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            void Walk(GameObject g)
            {
                if (!includeInactive && !g.activeInHierarchy) return;
                list.AddRange(g.GetComponents<T>());
                foreach (Transform child in g.transform) Walk(child.gameObject);
            }
            Walk(this);
            return list.ToArray();
        }
        /// <summary>
        /// Inactive objects in the parent chain are searched too, unlike Unity's
        /// GetComponentInParent, which by default returns only components on active objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        static IEnumerable<GameObject> Active => Engine.objects.Where(g => g.inScene && g.activeInHierarchy);
        /// <summary>
        /// Only an exact name match is found here; Unity's Find also reads a name containing
        /// slashes as a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Active.FirstOrDefault(g => g.name == name);
        /// <summary>
        /// A tag that is not defined gives an empty array here, whereas Unity throws for it.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Active.Where(g => g.tag == tag).ToArray();
        public static GameObject FindGameObjectWithTag(string tag) => Active.FirstOrDefault(g => g.tag == tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public bool CompareTag(string t) => gameObject.tag == t;
        // A copy made by Instantiate starts with the fields of its original.
        internal virtual Component CloneRaw() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        bool enabledField = true;
        public bool enabled
        {
            get => enabledField;
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (this is MonoBehaviour mb && gameObject.inScene && gameObject.activeInHierarchy && Engine.deferring == 0)
                {
                    if (value) Engine.Activate(mb); else Engine.Deactivate(mb);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnabled, started;

        internal override Component CloneRaw()
        {
            var c = (MonoBehaviour)base.CloneRaw();
            c.awoken = c.onEnabled = c.started = false;
            return c;
        }

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Engine.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            var routine = (IEnumerator)m.Invoke(this, value == null ? null : new[] { value });
            return Engine.StartRoutine(this, routine, methodName);
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in Engine.routines) if (c.owner == this && c.root == routine) c.done = true; }
        public void StopCoroutine(string methodName) { foreach (var c in Engine.routines) if (c.owner == this && c.methodName == methodName) c.done = true; }
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Vector3 position
        {
            get => parentField == null ? localPosition : parentField.position + parentField.rotation * localPosition;
            set => localPosition = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * (value - parentField.position);
        }
        public Quaternion rotation
        {
            get => parentField == null ? localRotation : parentField.rotation * localRotation;
            set => localRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value;
        }
        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;
        internal Transform root => parentField == null ? this : parentField.root;

        // Setting the parent keeps the world position and rotation.
        public Transform parent { get => parentField; set => SetParent(value, true); }
        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 pos = position; Quaternion rot = rotation;
            parentField?.children.Remove(this);
            parentField = p;
            p?.children.Add(this);
            if (worldPositionStays) { position = pos; rotation = rot; }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
        public Vector3 TransformDirection(Vector3 v) => rotation * v;
        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
        public void LookAt(Vector3 target)
        {
            Vector3 d = target - position;
            if (d != Vector3.zero) rotation = Quaternion.LookRotation(d);
        }
    }

    public class ScriptableObject : Object { }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        public static Shader Find(string name)
        {
            // Any name yields a Shader, made and cached on first request, whereas Unity returns
            // null when no shader has that name.
            if (!shaders.TryGetValue(name, out var s)) shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Messages are added to Engine.log instead of the console, and LogError marks its entries
        /// with an "Error: " prefix.
        /// </summary>
        public static void Log(object message) => Engine.log.Add(message?.ToString());
        public static void LogError(object message) => Engine.log.Add("Error: " + message);
    }

    // Editor drawing: nothing is drawn here.
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
    }

    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public sealed class SerializeField : Attribute { }

    public enum CursorLockMode { None, Locked }
    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Application
    {
        /// <summary>
        /// Only a flag is set here; in a built Unity player Quit ends the application, and in the
        /// editor it is ignored.
        /// </summary>
        public static void Quit() => Engine.quit = true;
    }
}
