// Stand-in for the Unity engine's player loop, messages, coroutines, 2D triggers and scene management:
// only what the game's scripts call, plus the EngineLoop API a host program drives it with.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public static float FrameStep = 1f / 30f;
        public static bool QuitRequested;

        internal const int RuntimeScene = -1, DdolScene = -2, PrefabScene = -3;
        internal static readonly List<GameObject> all = new List<GameObject>();          // creation order, incl. prefabs
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly List<(int index, bool additive, AsyncOperation op, int frame)> loads = new List<(int, bool, AsyncOperation, int)>();
        static Dictionary<(int, int), (Collider2D, Collider2D)> contacts = new Dictionary<(int, int), (Collider2D, Collider2D)>();
        static List<GameObject> pending;   // objects made by the scene build that is running (null when none)
        static int buildingScene;
        internal static int activeScene = -1, frame;
        static bool inTick;

        // ---------------- host API ----------------
        public static void AddScene(string name, Action build) => scenes.Add((name, build));
        public static IEnumerable<GameObject> Objects => all.Where(g => !g.destroyed && !g.prefab).ToList();

        /// <summary>
        /// One Tick stands for one frame of FrameStep seconds. It sends no FixedUpdate. It runs 2D
        /// trigger callbacks after Update, coroutines and tweens, whereas Unity runs them in its
        /// physics step before Update.
        /// </summary>
        public static void Tick()
        {
            inTick = true;
            try
            {
                bool again = true;
                for (int pass = 0; again && pass < 8; pass++)
                {
                    again = false;
                    foreach (var g in all.ToArray())
                        foreach (var c in g.components.ToArray())
                            if (c is MonoBehaviour && c.running && !c.started) { c.started = true; again = true; Call(c, "Start"); }
                }
                ForEachRunning("Update");
                RunCoroutines();
                DG.Tweening.DOTween.Advance(Time.deltaTime);
                Triggers();
                ForEachRunning("LateUpdate");
                while (destroyQueue.Count > 0)
                {
                    var q = destroyQueue.ToArray();
                    destroyQueue.Clear();
                    foreach (var o in q) DestroyNow(o);
                }
                PerformLoads();
            }
            finally
            {
                Input.Clear();
                Time.timeD += Time.deltaTime;
                Time.unscaledD += FrameStep;
                frame++;
                inTick = false;
            }
        }

        public static void Run(float seconds)
        {
            int n = (int)Math.Round(seconds / FrameStep);
            for (int i = 0; i < n; i++) Tick();
        }

        public static void MakePrefab(GameObject root)
        {
            root.transform.Attach(null);
            ToPrefab(root);
        }

        public static void Focus(bool focus) => Broadcast("OnApplicationFocus", focus, true);

        public static void Reset()
        {
            foreach (var g in all)
            {
                g.destroyed = true;
                foreach (var c in g.components) { c.destroyed = true; c.running = false; }
            }
            foreach (var co in coroutines) co.done = true;
            all.Clear(); destroyQueue.Clear(); coroutines.Clear(); scenes.Clear(); loads.Clear(); contacts.Clear();
            pending = null; activeScene = -1; frame = 0; QuitRequested = false;
            DG.Tweening.DOTween.Clear();
            Input.Clear();
            Time.timeScale = 1f; Time.timeD = 0; Time.unscaledD = 0;
        }

        // ---------------- objects ----------------
        internal static void Register(GameObject g)
        {
            all.Add(g);
            if (pending != null) { g.scene = buildingScene; g.awaitingBuild = true; pending.Add(g); }
            else g.scene = activeScene >= 0 ? activeScene : RuntimeScene;
        }

        static void ForTree(GameObject g, Action<GameObject> a)
        {
            a(g);
            foreach (var t in g.transform.children.ToArray()) ForTree(t.go, a);
        }

        internal static void ToPrefab(GameObject root) => ForTree(root, g =>
        {
            g.prefab = true; g.scene = PrefabScene;
            foreach (var c in g.components) { c.running = false; if (c is MonoBehaviour mb) StopAll(mb); }
        });

        // A re-parented object moves to its new parent's scene (or becomes part of a prefab).
        internal static void Adopt(GameObject child, GameObject parent)
        {
            if (parent.prefab) ToPrefab(child);
            else ForTree(child, g => g.scene = parent.scene);
        }

        internal static void KeepOnLoad(Object target)
        {
            // The whole tree under the object's root is kept across loads, even when the target is
            // a child; Unity's DontDestroyOnLoad works only for root GameObjects and warns on
            // others.
            var g = target as GameObject ?? (target as Component)?.go;
            if (g is null || g.prefab) return;
            ForTree(g.transform.root.go, x => x.scene = DdolScene);
        }

        // Instantiated hierarchy is complete: wake it now, or with the rest of the scene being built.
        internal static void Launch(GameObject root)
        {
            if (pending != null) return;
            ForTree(root, g => g.awaitingBuild = false);
            Refresh(root);
        }

        internal static T[] FindAll<T>() where T : Object
        {
            var r = new List<T>();
            foreach (var g in all)
            {
                if (g.destroyed || g.prefab || !g.activeInHierarchy) continue;
                if (g is T gt) r.Add(gt);
                foreach (var c in g.components) if (c is T t) r.Add(t);
            }
            return r.ToArray();
        }

        static bool On(GameObject g) => g.Live && g.activeInHierarchy;

        internal static void Refresh(GameObject g)
        {
            if (g.destroyed) return;
            foreach (var c in g.components.ToArray())
            {
                if (g.destroyed) return;
                RefreshComponent(c);
            }
            foreach (var t in g.transform.children.ToArray()) Refresh(t.go);
        }

        // Sends Awake / OnEnable / OnDisable as the component's object and enabled flag now require.
        internal static void RefreshComponent(Component c)
        {
            var g = c.go;
            if (g == null || c.destroyed) return;
            if (On(g) && !c.awoken)
            {
                c.awoken = true;
                if (c is MonoBehaviour) Call(c, "Awake");
                if (c.destroyed) return;
            }
            bool on = On(g), want = on && c.EnabledFlag;
            if (want && !c.running)
            {
                c.running = true;
                c.EngineEnable();
                if (c is MonoBehaviour) Call(c, "OnEnable");
            }
            else if (!want) StopRunning(c);
            if (!On(g) && c is MonoBehaviour mb) StopAll(mb);
        }

        /// <summary>
        /// DestroyNow sends OnDisable to running components but never OnDestroy, whereas Unity also
        /// calls OnDestroy on the MonoBehaviours it destroys.
        /// </summary>
        internal static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed) return;
            switch (o)
            {
                case GameObject g:
                    Disable(g);
                    MarkDead(g);
                    g.transform.parentField?.children.Remove(g.transform);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    StopRunning(c);
                    if (c is MonoBehaviour mb) StopAll(mb);
                    c.destroyed = true;
                    c.go?.components.Remove(c);
                    break;
                default:
                    o.destroyed = true;
                    break;
            }
        }

        static void Disable(GameObject g)
        {
            foreach (var c in g.components.ToArray()) StopRunning(c);
            foreach (var t in g.transform.children.ToArray()) Disable(t.go);
        }

        // A running component stops: OnDisable.
        static void StopRunning(Component c)
        {
            if (!c.running) return;
            c.running = false;
            if (c is MonoBehaviour) Call(c, "OnDisable");
        }

        static void MarkDead(GameObject g)
        {
            g.destroyed = true;
            all.Remove(g);
            foreach (var c in g.components) { c.destroyed = true; c.running = false; if (c is MonoBehaviour mb) StopAll(mb); }
            foreach (var t in g.transform.children.ToArray()) MarkDead(t.go);
        }

        // ---------------- messages ----------------
        static readonly Dictionary<(Type, string, int, bool), MethodInfo> methods = new Dictionary<(Type, string, int, bool), MethodInfo>();

        // Finds a method by name on the game's part of the type chain (any visibility); strict = exact parameter count.
        internal static MethodInfo FindMethod(Type type, string name, int arity, bool strict)
        {
            var key = (type, name, arity, strict);
            if (methods.TryGetValue(key, out var found)) return found;
            MethodInfo fallback = null;
            for (var t = type; t != null && t.Assembly != Ser.Engine && found == null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == arity) { found = m; break; }
                    if (!strict && n <= 1 && fallback == null) fallback = m;
                }
            return methods[key] = found ?? fallback;
        }

        static void Invoke(Component c, MethodInfo m, object arg)
        {
            try { m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogException(e); }
        }

        static void Call(Component c, string message)
        {
            var m = FindMethod(c.GetType(), message, 0, true);
            if (m != null) Invoke(c, m, null);
        }

        static void ForEachRunning(string message)
        {
            foreach (var g in all.ToArray())
                foreach (var c in g.components.ToArray())
                    if (c is MonoBehaviour && c.running && c.started) Call(c, message);
        }

        internal static void Send(GameObject g, string name, object arg, bool hasArg, SendMessageOptions options)
        {
            // Only a destroyed object is refused. Unity sends no message to an inactive
            // GameObject, but here an inactive object's components still receive it.
            if (g is null || g.destroyed) return;
            bool found = false;
            foreach (var c in g.components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                var m = FindMethod(c.GetType(), name, hasArg ? 1 : 0, false);
                if (m == null) continue;
                found = true;
                Invoke(c, m, arg);
            }
            if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError($"SendMessage {name} has no receiver!");
        }

        internal static void Broadcast(string message, object arg, bool hasArg)
        {
            foreach (var g in all.ToArray())
                if (!g.destroyed && !g.prefab)
                    foreach (var c in g.components.ToArray())
                        if (c is MonoBehaviour && c.awoken && !c.destroyed && FindMethod(c.GetType(), message, hasArg ? 1 : 0, true) is MethodInfo m)
                            Invoke(c, m, arg);
        }

        // ---------------- coroutines ----------------
        internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (mb.go == null || mb.destroyed || mb.go.prefab || !mb.go.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{mb.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = mb, root = routine, method = method };
            co.stack.Push(routine);
            mb.routines.Add(co);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            co.frame = inTick ? frame : frame - 1;
            while (!co.done)
            {
                var e = co.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); Kill(co); return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Kill(co); return; }
                    continue;
                }
                var y = e.Current;
                if (y is IEnumerator sub) { co.stack.Push(sub); continue; }
                co.wait = y;
                if (y is WaitForSeconds w) co.until = Time.timeD + w.seconds;
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            if (co.frame >= frame) return false;
            switch (co.wait)
            {
                case WaitForSeconds _: return Time.timeD >= co.until - 1e-6;
                case AsyncOperation a: return a.isDone;
                case WWW w: return w.isDone;
                case Coroutine c: return c.done;
                // A yield of null, or of any type not listed above, resumes at the next frame's
                // coroutine pass, after Update. Unity would resume WaitForEndOfFrame later in the
                // same frame, and WaitForFixedUpdate after the next FixedUpdate.
                default: return true;
            }
        }

        static void RunCoroutines()
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                var g = co.owner.go;
                if (co.owner.destroyed || g == null || g.destroyed || !g.activeInHierarchy) { Kill(co); continue; }
                if (Ready(co)) Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void Kill(Coroutine co) { co.done = true; co.owner.routines.Remove(co); }
        internal static void StopAll(MonoBehaviour mb) { foreach (var c in mb.routines.ToArray()) Kill(c); }

        // ---------------- 2D triggers ----------------
        static void Triggers()
        {
            var cols = new List<Collider2D>();
            foreach (var g in all)
                if (!g.destroyed && !g.prefab && g.activeInHierarchy)
                    foreach (var c in g.components) if (c is Collider2D col && col.running) cols.Add(col);
            var now = new Dictionary<(int, int), (Collider2D, Collider2D)>();
            var enter = new List<(Collider2D, Collider2D)>();
            var stay = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    if (a.transform.root == b.transform.root) continue;
                    // Overlap is a circle test on transform positions, with no Rigidbody2D needed;
                    // Unity reports trigger contacts only when at least one of the pair has a
                    // Rigidbody2D.
                    if (Vector2.Distance(a.transform.position, b.transform.position) > a.radius + b.radius) continue;
                    var key = a.id < b.id ? (a.id, b.id) : (b.id, a.id);
                    now[key] = (a, b);
                    (contacts.ContainsKey(key) ? stay : enter).Add((a, b));
                }
            // A pair that stops touching, also because one side was deactivated or destroyed, exits.
            var exit = contacts.Where(kv => !now.ContainsKey(kv.Key)).Select(kv => kv.Value).ToList();
            contacts = now;
            foreach (var (a, b) in enter) Pair(a, b, "OnTriggerEnter2D");
            foreach (var (a, b) in stay) Pair(a, b, "OnTriggerStay2D");
            foreach (var (a, b) in exit) { Exit(a, b); Exit(b, a); }
        }

        static void Exit(Collider2D to, Collider2D other)
        {
            if (!to.destroyed && to.running) Send(to.go, "OnTriggerExit2D", other, true, SendMessageOptions.DontRequireReceiver);
        }

        static void Pair(Collider2D a, Collider2D b, string message)
        {
            if (a.destroyed || b.destroyed) return;
            Send(a.go, message, b, true, SendMessageOptions.DontRequireReceiver);
            if (!a.destroyed && !b.destroyed) Send(b.go, message, a, true, SendMessageOptions.DontRequireReceiver);
        }

        // ---------------- scenes ----------------
        internal static int SceneCount => scenes.Count;
        internal static string SceneName(int index) => index >= 0 && index < scenes.Count ? scenes[index].name : "";
        internal static int SceneIndex(string name) => scenes.FindIndex(s => s.name == name);

        internal static void RequestLoad(int index, bool additive, AsyncOperation op) => loads.Add((index, additive, op, frame));

        static void PerformLoads()
        {
            var list = loads.ToArray();
            loads.Clear();
            foreach (var l in list)
            {
                // Here an async load always finishes at the end of a Tick, one Tick after a plain
                // load would; Unity's takes as many frames as the loading needs.
                if (l.op != null && l.frame >= frame) { loads.Add(l); continue; }   // async: done on a later frame
                LoadNow(l.index, l.additive);
                if (l.op != null) l.op.isDone = true;
            }
        }

        static void LoadNow(int index, bool additive)
        {
            if (!additive)
            {
                foreach (var g in all.ToArray())
                    if (!g.destroyed && !g.prefab && g.scene != DdolScene && g.transform.parentField is null) DestroyNow(g);
                activeScene = index;
            }
            var built = pending = new List<GameObject>();
            buildingScene = index;
            try { scenes[index].build?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { pending = null; }
            foreach (var g in built) g.awaitingBuild = false;
            foreach (var g in built)
                if (!g.destroyed && !g.prefab)
                    foreach (var c in g.components.ToArray())
                    {
                        if (g.destroyed) break;
                        RefreshComponent(c);
                    }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = EngineLoop.SceneName(EngineLoop.activeScene), buildIndex = EngineLoop.activeScene };

        public static void LoadScene(int sceneBuildIndex) => Request(sceneBuildIndex, LoadSceneMode.Single, null);
        public static void LoadScene(string sceneName) => Request(EngineLoop.SceneIndex(sceneName), LoadSceneMode.Single, null, sceneName);
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
            => Request(EngineLoop.SceneIndex(sceneName), mode, new AsyncOperation(), sceneName);

        static AsyncOperation Request(int index, LoadSceneMode mode, AsyncOperation op, string label = null)
        {
            if (index < 0 || index >= EngineLoop.SceneCount)
            {
                Debug.LogError($"Scene '{label ?? index.ToString()}' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            EngineLoop.RequestLoad(index, mode == LoadSceneMode.Additive, op);
            return op;
        }
    }
}
