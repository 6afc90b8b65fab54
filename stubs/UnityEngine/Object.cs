// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// coroutine handles, ScriptableObject, assets, attributes): only what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        static int nextId;
        internal int id = ++nextId;
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get => objectName; set => objectName = value; }
        public override string ToString() => destroyed ? "null" : $"{name} ({GetType().Name})";
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => id;

        static bool Dead(Object o) => o is null || o.destroyed;
        public static implicit operator bool(Object o) => !Dead(o);
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj) { if (!Dead(obj)) EngineLoop.destroyQueue.Add(obj); }
        public static void DestroyImmediate(Object obj) => EngineLoop.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target) => EngineLoop.KeepOnLoad(target);
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Cloner.Instantiate(original, position, rotation);
        public static T FindObjectOfType<T>() where T : Object => EngineLoop.FindAll<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => EngineLoop.FindAll<T>();

        internal Object ShallowCopy() { var o = (Object)MemberwiseClone(); o.id = ++nextId; return o; }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true, prefab, awaitingBuild;
        internal int scene;

        public Transform transform { get; }
        public string tag { get; set; } = "Untagged";
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            // Every GameObject in this stub gets a RectTransform. Unity gives a plain Transform
            // and uses a RectTransform only for UI objects.
            transform = new RectTransform { go = this };
            components.Add(transform);
            EngineLoop.Register(this);
        }

        // Live: takes part in the frame (not destroyed, not a prefab, not inside a scene build that is still running).
        internal bool Live => !destroyed && !prefab && !awaitingBuild;
        public bool activeSelf => activeSelfField;
        public bool activeInHierarchy => activeSelfField && (transform.parentField is null || transform.parentField.go.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelfField == value || destroyed) return;
            activeSelfField = value;
            EngineLoop.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!r.m_Type0.IsAbstract && GetComponent(r.m_Type0) is null) AddComponent(r.m_Type0);
            var c = AddRaw(type);
            EngineLoop.RefreshComponent(c);
            return c;
        }
        internal Component AddRaw(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() { foreach (var c in components) if (c is T t) return t; return default; }
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject g, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !g.activeInHierarchy) return;
            list.AddRange(g.components.OfType<T>());
            foreach (var ch in g.transform.children) Collect(ch.go, includeInactive, list);
        }

        /// <summary>
        /// The name is compared as a whole string. Unity also reads a '/' in the argument as a path
        /// through the parent and child hierarchy.
        /// </summary>
        public static GameObject Find(string name)
            => EngineLoop.all.FirstOrDefault(g => !g.destroyed && !g.prefab && g.activeInHierarchy && g.name == name);

        public void SendMessage(string methodName) => EngineLoop.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => EngineLoop.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => EngineLoop.Send(this, methodName, null, false, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => EngineLoop.Send(this, methodName, value, true, options);
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, running, started;   // engine bookkeeping: Awake done, enabled-and-active (OnEnable sent), Start done

        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go?.name; set { if (go != null) go.name = value; } }
        public string tag { get => go.tag; set => go.tag = value; }

        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);

        public void SendMessage(string methodName) => go.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);

        internal virtual bool EnabledFlag => true;
        internal virtual void EngineEnable() { }
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;
        public bool enabled
        {
            get => enabledField;
            set { if (enabledField == value) return; enabledField = value; if (go != null) EngineLoop.RefreshComponent(this); }
        }
        internal override bool EnabledFlag => enabledField;
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> routines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartRoutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName)
        {
            var m = EngineLoop.FindMethod(GetType(), methodName, 0, true);
            if (m == null) { Debug.LogError($"Coroutine '{methodName}' couldn't be started!"); return null; }
            return EngineLoop.StartRoutine(this, m.Invoke(this, null) as IEnumerator, methodName);
        }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in routines.ToArray()) if (c.root == routine) EngineLoop.Kill(c); }
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) EngineLoop.Kill(routine); }
        public void StopCoroutine(string methodName) { foreach (var c in routines.ToArray()) if (c.method == methodName) EngineLoop.Kill(c); }
        public void StopAllCoroutines() { foreach (var c in routines.ToArray()) EngineLoop.Kill(c); }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string method;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal double until;
        internal int frame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        /// <summary>
        /// The instance is only constructed here. Unity also calls Awake and OnEnable on a
        /// ScriptableObject when it is created.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }

    public class AudioClip : Object { public AudioClip() { } public AudioClip(string name) { this.name = name; } }
    public class Sprite : Object { public Sprite() { } public Sprite(string name) { this.name = name; } }
    public class Material : Object
    {
        /// <summary>
        /// Here this is a plain stored field. In Unity it is a property that reads and writes the
        /// main texture offset of the material's shader.
        /// </summary>
        public Vector2 mainTextureOffset;
        public Material() { }
        public Material(string name) { this.name = name; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    /// <summary>
    /// This stub drops both line counts. Unity's attribute keeps them in its minLines and maxLines
    /// fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    /// <summary>
    /// The item name is dropped. Unity's attribute keeps it in a menuItem field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
