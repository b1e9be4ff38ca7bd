// Not Unity's API: what the Unity player does for the game (run frames, register scenes, add assets, reset),
// and the engine's internal frame loop, messages, coroutines and destruction (class Engine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static partial class Host
    {
        internal static event Action Resetting;
        internal static event Action EngineFrame;
        internal static void RaiseEngineFrame() { EngineFrame?.Invoke(); }

        // Addresses passed to Application.OpenURL.
        public static readonly List<string> OpenedUrls = new List<string>();

        // Destroys every object (also DontDestroyOnLoad ones), forgets scenes, assets, prefs and time.
        public static void Reset()
        {
            Engine.Clear();
            OpenedUrls.Clear();
            Resetting?.Invoke();
        }

        // Builder for a scene; the build index is the registration order.
        public static void RegisterScene(string name, Action build) { Engine.scenes.Add(new KeyValuePair<string, Action>(name, build)); }

        // An asset that Resources.Load(path) returns; a GameObject becomes an inactive template outside the scene.
        public static void AddAsset(string path, Object asset) { Engine.MakeAsset(asset); Resources.added[path] = asset; }

        public static void Frame() { Engine.Frame(1f / 60f); }
        public static void Run(float seconds) { for (int i = 0, n = (int)Math.Round(seconds * 60f); i < n; i++) Frame(); }

        // Sends a message (OnApplicationPause, OnApplicationQuit, ...) to every live MonoBehaviour.
        public static void Send(string message, object arg = null)
        {
            foreach (var mb in Engine.mbs.ToArray()) if (!mb.destroyed && mb.go.live) Engine.Send(mb, message, arg);
        }
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();      // scene objects, made order
        internal static readonly List<MonoBehaviour> mbs = new List<MonoBehaviour>();     // their scripts, made order
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        internal static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        internal static readonly HashSet<MonoBehaviour> enabledSent = new HashSet<MonoBehaviour>();
        internal static int makingAsset;
        internal static string sceneName = ""; internal static int sceneIndex = -1;
        internal static object pendingScene;

        internal static void Clear()
        {
            foreach (var g in objects) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
            foreach (var a in Resources.All()) Kill(a);
            objects.Clear(); mbs.Clear(); coroutines.Clear(); pendingDestroy.Clear(); scenes.Clear(); enabledSent.Clear();
            makingAsset = 0; sceneName = ""; sceneIndex = -1; pendingScene = null;
        }
        static void Kill(Object o)
        {
            o.destroyed = true;
            if (o is GameObject g) foreach (var c in g.GetComponentsInChildren<Component>(true)) { c.destroyed = true; c.gameObject.destroyed = true; }
        }

        internal static void MakeAsset(Object o)
        {
            if (!(o is GameObject g)) return;
            foreach (var t in g.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.asset = true; objects.Remove(t.gameObject);
                foreach (var c in t.gameObject.components) if (c is MonoBehaviour mb) { mbs.Remove(mb); StopCoroutine(mb, null, null); }
            }
        }

        // ---- components and messages ----
        internal static Component NewComponent(Type type, GameObject go)
        {
            var c = (Component)RuntimeHelpers.GetUninitializedObject(type);
            c.gameObject = go;   // set before the constructor so that it can already see its GameObject
            type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null).Invoke(c, null);
            if (c is MonoBehaviour mb && !go.asset) mbs.Add(mb);
            return c;
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static MethodInfo Method(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length == args) { m = mi; break; }
            return methods[(type, name, args)] = m;
        }
        static object Run(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException.ToString()); return null; }
        }
        internal static object Call(MonoBehaviour mb, string name) { var m = Method(mb.GetType(), name, 0); return m == null ? null : Run(m, mb, null); }
        internal static object Invoke(MonoBehaviour mb, string name, object arg)
        {
            var m = arg != null ? Method(mb.GetType(), name, 1) : null;
            if (m != null) return Run(m, mb, new[] { arg });
            m = Method(mb.GetType(), name, 0);
            if (m != null) return Run(m, mb, null);
            m = Method(mb.GetType(), name, 1);
            return m == null ? null : Run(m, mb, new object[] { m.GetParameters()[0].ParameterType.IsValueType ? Activator.CreateInstance(m.GetParameters()[0].ParameterType) : null });
        }
        internal static bool Send(MonoBehaviour mb, string name, object arg)
        {
            var t = mb.GetType();
            if (Method(t, name, 0) == null && Method(t, name, 1) == null) return false;
            Invoke(mb, name, arg); return true;
        }

        // An active scene object (or component) came alive: Awake once, then OnEnable, object by object.
        internal static void Activated(GameObject g)
        {
            foreach (var c in g.components.ToArray()) Activated(c);
            foreach (var ch in g.transform.children.ToArray()) if (ch.gameObject.live) Activated(ch.gameObject);
        }
        internal static void Activated(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed || !mb.go.live) return;
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb.on) Enable(mb);
        }
        internal static void Enable(MonoBehaviour mb) { if (!mb.destroyed && mb.go.live && enabledSent.Add(mb)) Call(mb, "OnEnable"); }
        internal static void Disable(MonoBehaviour mb) { if (enabledSent.Remove(mb)) Call(mb, "OnDisable"); }
        // A live object is going inactive: OnDisable, and its coroutines stop.
        internal static void Deactivated(GameObject g)
        {
            foreach (var c in g.GetComponentsInChildren<MonoBehaviour>(true)) { Disable(c); StopCoroutine(c, null, null); }
        }

        // ---- the frame ----
        static bool inFrame;
        internal static void Frame(float dt)
        {
            LoadPendingScene();
            inFrame = true;
            // Each frame adds exactly the dt it is given, and Host.Frame always passes 1/60 s. So
            // game time never follows the real clock, unlike Unity, whose deltaTime is the
            // measured length of the frame.
            Time.deltaTime = dt; Time.clock += dt; Time.time = (float)Time.clock; Time.frameCount++;
            RunStarts();
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                float d = Time.deltaTime; Time.deltaTime = Time.fixedDeltaTime;
                Each("FixedUpdate");
                Time.deltaTime = d;
            }
            // Coroutines waiting on null or WaitForSeconds resume here before any Update runs.
            // Unity resumes them after all Update calls and before LateUpdate.
            RunCoroutines(false);
            Each("Update");
            Host.RaiseEngineFrame();
            Each("LateUpdate");
            // OnGUI runs once per frame here. Unity calls it at least once for each GUI event in a
            // frame, such as layout and repaint.
            Each("OnGUI");
            RunCoroutines(true);
            DoDestroys();
            inFrame = false;
            LoadPendingScene();
        }
        // Start once, at the start of the frame after the script came alive (so before its first Update).
        static void RunStarts()
        {
            foreach (var mb in mbs.ToArray())
                if (!mb.started && mb.awoken && mb.on && !mb.destroyed && mb.go.live)
                {
                    mb.started = true;
                    if (Call(mb, "Start") is IEnumerator e) StartCoroutine(mb, e);
                }
        }
        static void Each(string message)
        {
            foreach (var mb in mbs.ToArray())
                if (mb.started && mb.on && !mb.destroyed && mb.go.live) Call(mb, message);
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            var c = new Coroutine { owner = mb, routine = routine };
            if (routine == null || mb.destroyed || !mb.go.live)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + mb.go.name + "' is inactive!");
                c.done = true; return c;
            }
            coroutines.Add(c);
            Step(c);
            return c;
        }
        static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogError(e.ToString()); more = false; }
            if (!more || c.done)
            {
                c.done = true; coroutines.Remove(c);
                foreach (var p in coroutines.ToArray()) if (p.waitFor == c && !p.done) Step(p);   // a waiting parent goes on at once
                return;
            }
            c.waitFor = c.routine.Current; c.yieldFrame = Time.frameCount;
            if (c.waitFor is WaitForSeconds w) c.waitUntil = Time.time + w.seconds;
            else if (c.waitFor is IEnumerator inner) c.waitFor = StartCoroutine(c.owner, inner);
        }
        static bool Ready(Coroutine c, bool endOfFrame)
        {
            var w = c.waitFor;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is WaitForSeconds) return Time.time + 1e-5f >= c.waitUntil;
            if (w is Coroutine co) return co.done;
            if (w is IDoneWaitable d) return d.isDone;
            // Any yielded object with a bool isDone property is polled here until that property is
            // true. Unity waits one frame for a yielded object it does not recognise.
            var p = w?.GetType().GetProperty("isDone");
            if (p != null && p.PropertyType == typeof(bool)) return (bool)p.GetValue(w);
            return Time.frameCount > c.yieldFrame;
        }
        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.go.live) { c.done = true; coroutines.Remove(c); }
                else if (Ready(c, endOfFrame)) Step(c);
            }
        }
        internal static void StopCoroutine(MonoBehaviour mb, Coroutine co, IEnumerator routine)
        {
            foreach (var c in coroutines.ToArray())
                if (c.owner == (object)mb && (co != null ? c == (object)co : routine == null || c.routine == routine))
                { c.done = true; coroutines.Remove(c); }
        }
        // ---- destruction ----
        internal static void ScheduleDestroy(Object o, float delay) { pendingDestroy.Add(new KeyValuePair<Object, float>(o, Time.time + delay)); }
        static void DoDestroys()
        {
            for (bool again = true; again;)
            {
                again = false;
                foreach (var p in pendingDestroy.ToArray())
                    if (p.Value <= Time.time) { pendingDestroy.Remove(p); DestroyNow(p.Key); again = true; }
            }
        }
        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                if (g.live) Deactivated(g);
                var all = g.GetComponentsInChildren<Component>(true);
                foreach (var c in all) if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
                foreach (var c in all) { c.destroyed = true; c.gameObject.destroyed = true; objects.Remove(c.gameObject); if (c is MonoBehaviour mb) { mbs.Remove(mb); StopCoroutine(mb, null, null); } }
                if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
            }
            else if (o is Component c)
            {
                if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + c.name + "'."); return; }
                if (c is MonoBehaviour mb)
                {
                    Disable(mb); StopCoroutine(mb, null, null);
                    if (mb.awoken) Call(mb, "OnDestroy");
                    mbs.Remove(mb);
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else o.destroyed = true;
        }
        internal static void KeepOnLoad(Object o)
        {
            var g = o is Component c ? c.gameObject : o as GameObject;
            if (g != null) g.transform.root.gameObject.keepOnLoad = true;
        }

        // ---- finding ----
        internal static List<Object> FindAll(Type type, bool includeInactive)
        {
            var l = new List<Object>();
            foreach (var g in objects)
                if (!g.destroyed && (includeInactive || g.activeInHierarchy))
                {
                    if (type.IsInstanceOfType(g)) l.Add(g);
                    foreach (var c in g.components) if (!c.destroyed && type.IsInstanceOfType(c)) l.Add(c);
                }
            return l;
        }
        // GameObject.Find: "name", "a/b" (b under a), "/a/b" (a is a root).
        internal static bool PathMatches(Transform t, string path)
        {
            var parts = path.Trim('/').Split('/');
            for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
                if (t == null || t.gameObject.name != parts[i]) return false;
            return !path.StartsWith("/") || t == null;
        }

        // ---- scenes ----
        internal static SceneManagement.Scene SceneOf(GameObject g)
        {
            return g.transform.root.gameObject.keepOnLoad ? new SceneManagement.Scene("DontDestroyOnLoad", -1) : new SceneManagement.Scene(sceneName, sceneIndex);
        }
        internal static void LoadScene(object nameOrIndex) { pendingScene = nameOrIndex; }
        static void LoadPendingScene()
        {
            if (pendingScene == null || inFrame) return;
            var which = pendingScene; pendingScene = null;
            int index = which is int i ? i : scenes.FindIndex(s => s.Key == (string)which);
            // A name that was never registered still unloads the current scene here and becomes
            // the scene name, with index -1 and nothing built. Unity logs an error for an unknown
            // scene and keeps the current one.
            if (which is int && (index < 0 || index >= scenes.Count)) { Debug.LogError("Scene with build index " + index + " couldn't be loaded."); return; }
            foreach (var g in objects.ToArray())
                if (!g.destroyed && g.transform.parent == null && !g.keepOnLoad) DestroyNow(g);
            sceneIndex = index;
            sceneName = index >= 0 ? scenes[index].Key : (string)which;
            if (index >= 0) scenes[index].Value?.Invoke();
        }
    }
}
