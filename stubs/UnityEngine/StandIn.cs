// Stand-in for the Unity player loop: the host API (scenes, assets, frames, logs) and the message and coroutine runner.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class StandIn
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static double lastFrame = -1;
        static string pendingScene;
        static int defer;
        static bool inFrame, endOfFrame;
        internal static bool InFrame { get { return inFrame; } }

        public static readonly List<string> Logs = new List<string>();
        public static readonly List<string> OpenedUrls = new List<string>();
        public static bool QuitRequested;
        public static Action<string> Print = Console.Error.WriteLine;
        public static NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string SceneName = "";
        public static event Action Tick;

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }
        public static void RegisterResource(string path, Object asset) { resources[path] = asset; }
        public static GameObject NewAsset(string name)
        {
            GameObject g = new GameObject(name);
            g.isAsset = true;
            objects.Remove(g);
            return g;
        }

        public static GameObject[] Roots()
        {
            List<GameObject> l = new List<GameObject>();
            foreach (GameObject g in objects) if (g.transform.parent == null) l.Add(g);
            return l.ToArray();
        }

        public static void Reset()
        {
            foreach (GameObject g in Roots()) DestroyNow(g);
            objects.Clear();
            behaviours.RemoveAll(delegate(MonoBehaviour b) { return !b.go.isAsset; });
            coroutines.Clear();
            doomed.Clear();
            pendingScene = null;
            Logs.Clear();
            OpenedUrls.Clear();
            QuitRequested = false;
            SceneName = "";
            Time.time = Time.deltaTime = 0;
            Time.timeScale = 1;
            Time.frameCount = 0;
            lastFrame = -1;
            Input.Clear();
            PlayerPrefs.loaded = null;
        }

        // ---- frames ----
        public static void RunFrame()
        {
            if (inFrame) throw new InvalidOperationException("RunFrame called inside a frame");
            double now = clock.Elapsed.TotalSeconds;
            if (lastFrame >= 0 && now - lastFrame < 0.016) { Thread.Sleep((int)((0.016 - (now - lastFrame)) * 1000) + 1); now = clock.Elapsed.TotalSeconds; }
            double real = lastFrame < 0 ? 0.016 : Math.Min(now - lastFrame, 1 / 3.0);
            lastFrame = now;
            Time.deltaTime = (float)(real * Time.timeScale);
            Time.time += Time.deltaTime;
            Time.frameCount++;
            inFrame = true;
            endOfFrame = false;
            try
            {
                foreach (MonoBehaviour b in behaviours.ToArray())
                    if (Live(b) && !b.started) { b.started = true; Send(b, "Start"); }
                foreach (MonoBehaviour b in behaviours.ToArray())
                    if (Live(b) && b.started) Send(b, "Update");
                RunCoroutines(false);
                if (Tick != null)
                    foreach (Action a in Tick.GetInvocationList())
                        try { a(); } catch (Exception e) { Debug.LogException(e); }
                foreach (MonoBehaviour b in behaviours.ToArray())
                    if (Live(b) && b.started) Send(b, "LateUpdate");
                endOfFrame = true;
                RunCoroutines(true);
                while (doomed.Count > 0) { Object o = doomed[0]; doomed.RemoveAt(0); DestroyNow(o); }
                if (pendingScene != null) { string s = pendingScene; pendingScene = null; LoadNow(s); }
            }
            finally { inFrame = false; }
        }

        public static void RunFor(float gameSeconds)
        {
            float end = Time.time + gameSeconds;
            do RunFrame(); while (Time.time < end);
        }

        public static bool RunUntil(Func<bool> cond, float maxGameSeconds)
        {
            float end = Time.time + maxGameSeconds;
            while (!cond())
            {
                if (Time.time >= end) return false;
                RunFrame();
            }
            return true;
        }

        static bool Live(MonoBehaviour b)
        {
            return !b.destroyed && b.awoken && b.m_Enabled && !b.go.isAsset && b.go.activeInHierarchy;
        }

        // ---- scenes ----
        internal static void LoadScene(string name)
        {
            if (inFrame) pendingScene = name; else LoadNow(name);
        }

        static void LoadNow(string name)
        {
            Action build;
            if (!scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject g in Roots()) if (!g.kept) DestroyNow(g);
            SceneName = name;
            defer++;
            try { build(); }
            finally { defer--; }
            WakeAll();
        }

        // ---- objects ----
        internal static void Created(GameObject g) { objects.Add(g); }

        internal static void Reparented(GameObject g, bool wasActive)
        {
            Transform p = g.transform.parent;
            if (!g.isAsset && p != null && p.go.isAsset) { MarkAsset(g); return; }
            if (g.isAsset) return;
            bool now = g.activeInHierarchy;
            if (now && !wasActive) Wake(g);
            else if (!now && wasActive) Sleep(g);
        }

        static void MarkAsset(GameObject g)
        {
            g.isAsset = true;
            objects.Remove(g);
            foreach (Transform c in g.transform.children) MarkAsset(c.go);
        }

        internal static void BeginDefer() { defer++; }
        internal static void EndDefer(GameObject root)
        {
            defer--;
            if (root != null && !root.isAsset && root.activeInHierarchy) Wake(root);
        }

        static void WakeAll()
        {
            foreach (GameObject g in Roots()) Wake(g);
        }

        internal static void Wake(GameObject g)
        {
            if (defer > 0 || g.destroyed || !g.m_Active) return;
            foreach (Component c in g.components.ToArray())
                if (c is MonoBehaviour) Awaken((MonoBehaviour)c);
            foreach (Transform ch in g.transform.children.ToArray()) Wake(ch.go);
        }

        internal static void WakeComponent(Component c)
        {
            if (defer == 0 && c is MonoBehaviour) Awaken((MonoBehaviour)c);
        }

        static void Awaken(MonoBehaviour b)
        {
            if (b.destroyed || !b.go.activeInHierarchy) return;
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.m_Enabled && !b.onEnabled && !b.destroyed && b.go.activeInHierarchy) { b.onEnabled = true; Send(b, "OnEnable"); }
        }

        internal static void Sleep(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b == null) continue;
                StopCoroutines(b);
                if (b.onEnabled) { b.onEnabled = false; Send(b, "OnDisable"); }
            }
            foreach (Transform ch in g.transform.children.ToArray())
                if (ch.go.m_Active) Sleep(ch.go);
        }

        internal static void EnabledChanged(MonoBehaviour b)
        {
            if (b.go.isAsset || defer > 0 || !b.awoken) return;
            if (b.m_Enabled) Awaken(b);
            else if (b.onEnabled) { b.onEnabled = false; Send(b, "OnDisable"); }
        }

        internal static void Destroy(Object o)
        {
            // As in Unity, also when the host's input arrives between frames: at the end of the (next) frame.
            if (o && !doomed.Contains(o)) doomed.Add(o);
        }

        internal static void DestroyNow(Object o)
        {
            if (!o) return;
            GameObject g = o as GameObject;
            Component c = o as Component;
            if (g != null)
            {
                Sleep(g);
                Transform p = g.transform.parent;
                if (p != null) p.children.Remove(g.transform);
                Kill(g);
            }
            else if (c is Transform)
                Debug.LogError("Can't destroy Transform component of '" + c.name + "'.");
            else if (c != null)
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null && b.onEnabled) { b.onEnabled = false; Send(b, "OnDisable"); }
                c.go.components.Remove(c);
                KillComponent(c);
            }
            else o.destroyed = true;
        }

        static void Kill(GameObject g)
        {
            foreach (Transform ch in g.transform.children.ToArray()) Kill(ch.go);
            foreach (Component c in g.components.ToArray()) KillComponent(c);
            objects.Remove(g);
            g.destroyed = true;
        }

        static void KillComponent(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null)
            {
                if (b.awoken && !b.destroyed) Send(b, "OnDestroy");
                StopCoroutines(b);
                behaviours.Remove(b);
            }
            c.destroyed = true;
        }

        // ---- messages ----
        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            Dictionary<string, MethodInfo> d;
            if (!methods.TryGetValue(type, out d)) methods[type] = d = new Dictionary<string, MethodInfo>();
            string key = name + "/" + args;
            MethodInfo m;
            if (d.TryGetValue(key, out m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length == args) { m = mi; break; }
            d[key] = m;
            return m;
        }

        internal static void Send(MonoBehaviour b, string message)
        {
            MethodInfo m = FindMethod(b.GetType(), message, 0);
            if (m == null) return;
            try
            {
                IEnumerator r = m.Invoke(b, null) as IEnumerator;
                if (r != null) StartCoroutine(b, r);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner || owner.go.isAsset || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.owner = owner; c.routine = routine;
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) { Finish(c); return; }
            }
            catch (Exception e) { Debug.LogException(e); Finish(c); return; }
            if (c.done) return;
            object y = c.routine.Current;
            c.wait = y;
            // Input the host gives between frames is handled in the next frame's Update, as Unity's EventSystem does:
            // a yield there resumes in the frame after, once that frame's layout (LateUpdate) has measured.
            c.frame = inFrame ? Time.frameCount : Time.frameCount + 1;
            if (y is WaitForSeconds) c.until = Time.time + ((WaitForSeconds)y).seconds;
            else if (y is WaitForEndOfFrame) c.frame = inFrame && !endOfFrame ? Time.frameCount : Time.frameCount + 1;
            else if (y is IEnumerator) c.wait = StartCoroutine(c.owner, (IEnumerator)y);
        }

        internal static void Finish(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
        }

        static bool Ready(Coroutine c)
        {
            object y = c.wait;
            if (y is Coroutine) return ((Coroutine)y).done;
            if (Time.frameCount <= c.frame) return false;
            if (y is WaitForSeconds) return Time.time >= c.until;
            if (y is CustomYieldInstruction) return !((CustomYieldInstruction)y).keepWaiting;
            return true;
        }

        static void RunCoroutines(bool eof)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (!c.owner || !c.owner.go.activeInHierarchy) { Finish(c); continue; }
                if (eof != (c.wait is WaitForEndOfFrame)) continue;
                if (eof ? Time.frameCount >= c.frame : Ready(c)) Step(c);
            }
        }

        // Stops the owner's coroutines: all of them, or those started under the method's name.
        internal static void StopCoroutines(MonoBehaviour owner, string method = null)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (ReferenceEquals(c.owner, owner) && (method == null || c.method == method))
                    Finish(c);
        }
    }
}
