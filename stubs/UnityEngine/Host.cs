// Stand-in for the Unity engine: the host API (scenes, frames, input, prefabs) and the engine loop behind it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        static string s_ProjectRoot;

        public static Action<string> LogSink { get; set; } = Console.WriteLine;
        public static string ProjectRoot { get => s_ProjectRoot ?? Directory.GetCurrentDirectory(); set => s_ProjectRoot = value; }
        public static string ProductName { get; set; } = "Game";
        public static bool QuitRequested { get; internal set; }

        public static void Reset() { Engine.Reset(); }

        public static void RegisterScene(string name, Action build) { Engine.s_Scenes[name] = build; }

        public static void LoadScene(string name) { SceneManager.LoadScene(name); }

        public static void Frame(float dt = 1f / 30) { Engine.Frame(dt); }

        public static void Frames(int n, float dt = 1f / 30)
        {
            for (int i = 0; i < n; i++) Engine.Frame(dt);
        }

        public static void RunSeconds(float seconds, float dt = 1f / 30)
        {
            double end = Time.s_UnscaledTime + seconds - 1e-5;
            while (Time.s_UnscaledTime < end) Engine.Frame(dt);
        }

        public static GameObject CreatePrefab(string name) => new GameObject(name, Engine.s_Prefabs);

        public static void KeyDown(KeyCode k) { Input.s_HostKeys.Add(k); }
        public static void KeyUp(KeyCode k) { Input.s_HostKeys.Remove(k); }
        public static void Press(KeyCode k) { Input.s_HostKeys.Add(k); Engine.s_Release.Add(k); }

        public static void MouseButton(int button, bool down) { Input.s_HostMouse[button] = down; }
        public static Vector3 MousePosition { get => Input.s_MousePosition; set => Input.s_MousePosition = value; }
        public static GameObject Pointed { get; set; }

        public static void Click(GameObject go, int button = 0)
        {
            Pointed = go;
            MouseButton(button, true);
            Engine.Frame(1f / 30);
            MouseButton(button, false);
            Engine.Frame(1f / 30);
        }

        public static void TypeText(InputField field, string text) { field.HostType(text); }

        // The current state of each layer of an Animator with a controller.
        public static string[] AnimatorStates(Animator animator) => animator.StateNames();

        // The values set in a renderer's property block, as "name=value".
        public static string[] PropertyBlock(Renderer renderer) => renderer.m_Block.Describe();

        // The values set on a material, as "name=value".
        public static string[] MaterialValues(Material material) => material.m_Props.Describe();

        public static GameObject Find(string pathOrName)
        {
            List<GameObject> pool = new List<GameObject>();
            if (Engine.s_Building != null) pool.AddRange(Engine.s_Building.m_Created.FindAll(g => g.m_Scene == Engine.s_Building));
            pool.AddRange(Engine.LoadedObjects());
            string path = pathOrName.TrimStart('/');
            foreach (GameObject go in Engine.Match(path, pool, path.Contains("/")))
                if (Object.Alive(go)) return go;
            return null;
        }

        public static IEnumerable<GameObject> Roots()
        {
            foreach (GameObject go in Engine.LoadedObjects())
                if ((object)go.m_Transform.m_Parent == null) yield return go;
        }
    }

    // A scene's set of objects: loaded and live, or staged while it loads, or the prefabs' place (never live).
    internal sealed class SceneRec
    {
        internal readonly string m_Name;
        internal bool m_Live;
        internal readonly List<GameObject> m_Created = new List<GameObject>();
        internal SceneRec(string name, bool live) { m_Name = name; m_Live = live; }
    }

    internal static class Engine
    {
        internal static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<AsyncOperation> s_Async = new List<AsyncOperation>();
        internal static readonly List<KeyCode> s_Release = new List<KeyCode>();
        static readonly List<KeyValuePair<Object, double>> s_Destroys = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Messages = new Dictionary<(Type, string), MethodInfo>();

        internal static SceneRec s_Active = new SceneRec("", true);
        internal static SceneRec s_DontDestroy = new SceneRec("DontDestroyOnLoad", true);
        internal static SceneRec s_Prefabs = new SceneRec("", false);
        internal static SceneRec s_Building;
        internal static int s_FrameCount;
        static bool s_InFrame, s_Loading;
        static string s_PendingLoad;
        static GameObject s_LastPointed, s_Pressed;

        internal static SceneRec CreationScene => s_Building ?? s_Active;

        internal static bool CanWake(GameObject go) => go.m_Scene != null && go.m_Scene.m_Live && s_Building == null;

        internal static void Reset()
        {
            s_Loading = true;
            foreach (GameObject go in s_Objects.ToArray())
                if (Object.Alive(go) && (object)go.m_Transform.m_Parent == null && go.m_Scene.m_Live) Guard(() => DestroyNow(go));
            foreach (GameObject go in s_Objects)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
            }
            s_Objects.Clear();
            s_Async.Clear();
            s_Release.Clear();
            s_Destroys.Clear();
            Coroutine.s_All.Clear();
            s_Active = new SceneRec("", true);
            s_DontDestroy = new SceneRec("DontDestroyOnLoad", true);
            s_Prefabs = new SceneRec("", false);
            s_Building = null;
            s_FrameCount = 0;
            s_InFrame = s_Loading = false;
            s_PendingLoad = null;
            s_LastPointed = s_Pressed = null;
            Host.Pointed = null;
            Host.QuitRequested = false;
            Time.Reset();
            Input.Reset();
            SceneManager.ResetEvents();
        }

        // ---- messages ----

        internal static MethodInfo FindMessage(Type type, string name)
        {
            if (s_Messages.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            s_Messages[(type, name)] = m;
            return m;
        }

        internal static void Send(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMessage(mb.GetType(), name);
            if (m == null) return;
            try
            {
                object r = m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, null, null);
                // A message of any name that returns an IEnumerator starts a coroutine here,
                // whereas Unity refuses coroutines for messages such as Awake and Update.
                if (r is IEnumerator e && mb.m_GameObject.activeInHierarchy) mb.StartCoroutine(e);
            }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void Guard(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }

        // Awake once, then OnEnable if enabled (the object is active and may wake).
        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.m_Awoken) { mb.m_Awoken = true; Send(mb, "Awake"); }
            if (mb.m_Enabled && !mb.m_On && Object.Alive(mb) && mb.m_GameObject.activeInHierarchy) { mb.m_On = true; Send(mb, "OnEnable"); }
        }

        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!Object.Alive(go) || !go.activeInHierarchy) return;
                if (c is MonoBehaviour mb && !mb.m_Destroyed) Wake(mb);
            }
            foreach (Transform t in go.m_Transform.m_Children.ToArray())
                if (t.m_GameObject.m_ActiveSelf && go.activeInHierarchy) Activate(t.m_GameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb)
                {
                    if (mb.m_On) { mb.m_On = false; Send(mb, "OnDisable"); }
                    Coroutine.StopAll(mb);
                }
            foreach (Transform t in go.m_Transform.m_Children.ToArray()) Deactivate(t.m_GameObject);
        }

        // ---- objects ----

        internal static IEnumerable<GameObject> LoadedObjects()
        {
            foreach (GameObject go in s_Objects.ToArray())
                if (!go.m_Destroyed && go.m_Scene.m_Live) yield return go;
        }

        internal static IEnumerable<T> FindLoaded<T>(bool includeInactive)
        {
            foreach (GameObject go in LoadedObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (go is T g) yield return g;
                foreach (Component c in go.m_Components.ToArray())
                    if (!c.m_Destroyed && c is T t) yield return t;
            }
        }

        // "a/b/c" matches an object c whose parent is b whose parent is a (a root if rooted).
        internal static IEnumerable<GameObject> Match(string path, IEnumerable<GameObject> pool, bool rooted)
        {
            string[] parts = path.Split('/');
            foreach (GameObject go in pool)
            {
                Transform t = go.m_Transform;
                bool ok = true;
                for (int i = parts.Length - 1; i >= 0 && ok; i--)
                {
                    if ((object)t == null || t.m_GameObject.m_Name != parts[i]) ok = false;
                    else t = t.m_Parent;
                }
                if (ok && (!rooted || (object)t == null)) yield return go;
            }
        }

        internal static void MoveToScene(GameObject go, SceneRec scene)
        {
            go.m_Scene = scene;
            foreach (Transform t in go.m_Transform.m_Children) MoveToScene(t.m_GameObject, scene);
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            s_Destroys.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + Math.Max(0f, delay)));
        }

        internal static void DestroyNow(Object o)
        {
            if (!Object.Alive(o)) return;
            if (o is GameObject go)
            {
                if (CanWake(go) && go.activeInHierarchy) Deactivate(go);
                if (!Object.Alive(go)) return;
                DestroyTree(go);
                Transform p = go.m_Transform.m_Parent;
                if ((object)p != null) p.m_Children.Remove(go.m_Transform);
                s_Objects.RemoveAll(g => g.m_Destroyed);
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.m_On) { mb.m_On = false; Send(mb, "OnDisable"); }
                    if (mb.m_Awoken) Send(mb, "OnDestroy");
                    Coroutine.StopAll(mb);
                }
                c.m_GameObject.m_Components.Remove(c);
                c.m_Destroyed = true;
            }
            else o.m_Destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb)
                {
                    Coroutine.StopAll(mb);
                    if (mb.m_Awoken) Send(mb, "OnDestroy");
                }
            foreach (Transform t in go.m_Transform.m_Children.ToArray()) DestroyTree(t.m_GameObject);
            foreach (Component c in go.m_Components) c.m_Destroyed = true;
            go.m_Destroyed = true;
        }

        static void ProcessDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                List<Object> due = new List<Object>();
                for (int i = 0; i < s_Destroys.Count; i++)
                    if (s_Destroys[i].Value <= Time.s_Time + 1e-6) { due.Add(s_Destroys[i].Key); s_Destroys.RemoveAt(i--); }
                if (due.Count == 0) return;
                foreach (Object o in due) DestroyNow(o);
            }
        }

        // ---- scenes ----

        internal static bool Known(string name)
        {
            if (name != null && s_Scenes.ContainsKey(name)) return true;
            Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return false;
        }

        // SceneManager.LoadScene: during a frame (or a load) it happens at the end of the frame; otherwise at once.
        internal static void RequestLoad(string name)
        {
            if (!Known(name)) return;
            s_PendingLoad = name;
            if (!s_InFrame && !s_Loading) EndOfFrame();
        }

        static void EndOfFrame()
        {
            do
            {
                if (s_PendingLoad != null)
                {
                    string name = s_PendingLoad;
                    s_PendingLoad = null;
                    s_Loading = true;
                    try { UnloadActive(); ActivateScene(Build(name)); }
                    finally { s_Loading = false; }
                }
                ProcessDestroys();
            } while (s_PendingLoad != null);
        }

        static SceneRec Build(string name)
        {
            SceneRec rec = new SceneRec(name, false);
            SceneRec prev = s_Building;
            s_Building = rec;
            try { s_Scenes[name](); }
            catch (Exception e) { Debug.LogException(e); }
            finally { s_Building = prev; }
            return rec;
        }

        static void UnloadActive()
        {
            foreach (GameObject go in s_Objects.ToArray())
                if (Object.Alive(go) && go.m_Scene.m_Live && go.m_Scene != s_DontDestroy && (object)go.m_Transform.m_Parent == null)
                    DestroyNow(go);
        }

        static void ActivateScene(SceneRec rec)
        {
            rec.m_Live = true;
            s_Active = rec;
            List<GameObject> created = rec.m_Created.FindAll(g => Object.Alive(g) && g.m_Scene.m_Live);
            foreach (GameObject go in created)
                foreach (Component c in go.m_Components.ToArray())
                    if (c is ISerializationCallbackReceiver r) Guard(r.OnAfterDeserialize);
            foreach (GameObject go in created)
                if (Object.Alive(go) && go.activeInHierarchy && go.m_Scene.m_Live) Activate(go);
            SceneManager.RaiseLoaded(new Scene(rec.m_Name));
        }

        // One step of the first pending LoadSceneAsync per frame: build it staged, then activate it once allowed.
        static void StepAsync()
        {
            if (s_Async.Count == 0) return;
            AsyncOperation op = s_Async[0];
            if (op.m_Built == null) { op.m_Built = Build(op.m_Scene); op.m_BuiltFrame = s_FrameCount; return; }
            if (!op.allowSceneActivation || op.m_AllowFrame >= s_FrameCount || op.m_BuiltFrame >= s_FrameCount) return;
            s_Async.RemoveAt(0);
            s_Loading = true;
            try { UnloadActive(); ActivateScene(op.m_Built); }
            finally { s_Loading = false; }
            op.m_Done = true;
        }

        // ---- frame ----

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in LoadedObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.m_Components)
                        if (c is MonoBehaviour mb && !mb.m_Destroyed) list.Add(mb);
            return list;
        }

        static bool Runs(MonoBehaviour mb) =>
            !mb.m_Destroyed && mb.m_Enabled && mb.m_Awoken && mb.m_GameObject.activeInHierarchy && CanWake(mb.m_GameObject);

        static void RunStart(MonoBehaviour mb)
        {
            mb.m_Started = true;
            Send(mb, "Start");
        }

        static void Phase(string message)
        {
            foreach (MonoBehaviour mb in Behaviours())
                if (Runs(mb) && mb.m_Started) Send(mb, message);
        }

        internal static void Frame(float dt)
        {
            if (s_InFrame) throw new InvalidOperationException("Host.Frame was called during a frame.");
            s_InFrame = true;
            try
            {
                s_FrameCount++;
                Time.Advance(dt);
                Input.BeginFrame();
                StepAsync();
                Pointer();
                foreach (MonoBehaviour mb in Behaviours())
                {
                    if (!mb.m_Awoken && Object.Alive(mb) && mb.m_GameObject.activeInHierarchy) Wake(mb);
                    if (!mb.m_Started && Runs(mb)) RunStart(mb);
                }
                foreach (MonoBehaviour mb in Behaviours())
                {
                    if (!Runs(mb)) continue;
                    if (!mb.m_Started) { RunStart(mb); if (!Runs(mb)) continue; }
                    Send(mb, "Update");
                }
                Coroutine.RunAll();
                Phase("LateUpdate");
                // FixedUpdate runs here once per frame, after LateUpdate. Unity runs it on a fixed
                // timestep, zero or more times per frame, before Update.
                Phase("FixedUpdate");
                EndOfFrame();
            }
            finally { s_InFrame = false; }
            foreach (KeyCode k in s_Release) Input.s_HostKeys.Remove(k);
            s_Release.Clear();
        }

        // ---- pointer ----

        static void Pointer()
        {
            GameObject now = Hit(Object.Alive(Host.Pointed) ? Host.Pointed : null);
            if (!ReferenceEquals(now, s_LastPointed))
            {
                GameObject old = Object.Alive(s_LastPointed) ? s_LastPointed : null;
                if ((object)old != null) MouseMessage(old, "OnMouseExit");
                Triggers(old, now, EventTriggerType.PointerExit);
                Triggers(now, old, EventTriggerType.PointerEnter);
                if ((object)now != null) MouseMessage(now, "OnMouseEnter");
                s_LastPointed = now;
            }
            if ((object)now != null) MouseMessage(now, "OnMouseOver");
            if (Input.GetMouseButtonDown(0))
            {
                s_Pressed = now;
                if ((object)now != null) MouseMessage(now, "OnMouseDown");
            }
            if (Input.GetMouseButtonUp(0))
            {
                GameObject pressed = Object.Alive(s_Pressed) ? s_Pressed : null;
                s_Pressed = null;
                if ((object)pressed == null) return;
                MouseMessage(pressed, "OnMouseUp");
                // Unity would also send OnMouseUpAsButton to the released object; this stub sends
                // no such message.
                if (ReferenceEquals(pressed, now) && Object.Alive(now)) UIClick(now);
            }
        }

        // As Unity's mouse messages: the point of a pointed collider goes to the active collider nearest the
        // camera that holds it (the pointed one at equal depth); anything else stays as pointed.
        static GameObject Hit(GameObject pointed)
        {
            Collider2D own = (object)pointed != null ? pointed.GetComponent<Collider2D>() : null;
            if ((object)own == null || !own.isActiveAndEnabled || !CanWake(pointed)) return pointed;
            Vector2 point = own.bounds.center;
            Camera cam = Camera.main;
            float Depth(Collider2D c) => cam ? Vector3.Dot(c.transform.position - cam.transform.position, cam.transform.rotation * Vector3.forward) : c.transform.position.z;
            GameObject best = pointed;
            float bestDepth = Depth(own);
            foreach (Collider2D c in FindLoaded<Collider2D>(false))
            {
                float depth = Depth(c);
                if (depth < bestDepth && c.OverlapPoint(point)) { best = c.m_GameObject; bestDepth = depth; }
            }
            return best;
        }

        static void MouseMessage(GameObject go, string message)
        {
            if (!Object.Alive(go) || !go.activeInHierarchy || !CanWake(go)) return;
            // Only a Collider2D qualifies here, whereas Unity also sends mouse messages to objects
            // with 3D colliders.
            Collider2D col = go.GetComponent<Collider2D>();
            if ((object)col == null || !col.enabled) return;
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed) Send(mb, message);
        }

        // PointerEnter/PointerExit go to the EventTriggers of the object and its parents, up to the first one shared with other.
        static void Triggers(GameObject go, GameObject other, EventTriggerType id)
        {
            HashSet<GameObject> shared = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);
            for (Transform t = (object)other != null ? other.m_Transform : null; (object)t != null; t = t.m_Parent) shared.Add(t.m_GameObject);
            for (Transform t = (object)go != null ? go.m_Transform : null; (object)t != null; t = t.m_Parent)
            {
                if (shared.Contains(t.m_GameObject)) return;
                foreach (EventTrigger et in t.m_GameObject.GetComponents<EventTrigger>())
                    if (et.isActiveAndEnabled && CanWake(et.m_GameObject)) Guard(() => et.Fire(id));
            }
        }

        // A left click on a UI control: the first object up from the pointed one holding a Selectable gets it.
        static void UIClick(GameObject go)
        {
            for (Transform t = go.m_Transform; (object)t != null; t = t.m_Parent)
            {
                Selectable[] sel = t.m_GameObject.GetComponents<Selectable>();
                if (sel.Length == 0) continue;
                foreach (Selectable s in sel)
                    if (s.interactable && s.IsActive() && CanWake(s.m_GameObject)) Guard(s.HostClick);
                return;
            }
        }
    }
}
