// Stand-in for Unity's player loop: the frame driver the host calls (Engine is not Unity API), and Time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal const float FrameTime = 1f / 30;
        internal static int gen = 1, frame, screenWidth = 1125, screenHeight = 2436;
        internal static double now;
        internal static string dataPath = Path.GetFullPath("data");
        internal static bool online, quit, loadingTemplate;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<(Object obj, double due)> doomed = new List<(Object, double)>();
        internal static readonly SortedDictionary<int, (string name, Action build)> scenes = new SortedDictionary<int, (string, Action)>();
        internal static Scene active = new Scene("", -1);
        static List<GameObject> pending;
        static (int index, AsyncOperation op)? load;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static Dictionary<string, Type> types;

        internal class Invocation { internal MonoBehaviour owner; internal string method; internal double due; internal float repeat; }

        // Starts afresh: every object from before compares as null, no scenes, time 0, the given settings.
        internal static void Init(string data, int width, int height, int seed, bool isOnline)
        {
            gen++; frame = 0; now = 0; quit = false; pending = null; load = null;
            objects.Clear(); coroutines.Clear(); invokes.Clear(); doomed.Clear(); scenes.Clear();
            active = new Scene("", -1);
            dataPath = Path.GetFullPath(data);
            Directory.CreateDirectory(dataPath);
            screenWidth = width; screenHeight = height; online = isOnline;
            Time.timeScale = 1; Time.deltaTime = FrameTime;
            Random.InitState(seed);
            PlayerPrefs.prefs = null;
            Resources.cache.Clear();
            Input.Clear();
        }

        internal static void RegisterScene(int buildIndex, string name, Action build) => scenes[buildIndex] = (name, build);
        internal static int SceneIndex(string name) => scenes.Where(s => s.Value.name == name).Select(s => s.Key).DefaultIfEmpty(-1).First();

        internal static void Register(GameObject go)
        {
            if (loadingTemplate) { go.template = true; return; }
            objects.Add(go);
            if (pending != null) { go.sleeping = true; pending.Add(go); }
        }

        // Runs make; the objects it creates wake afterwards, in creation order (as a scene load or Instantiate does).
        internal static T Build<T>(Func<T> make)
        {
            if (pending != null) return make();
            var mine = pending = new List<GameObject>();
            try { return make(); }
            finally
            {
                pending = null;
                foreach (var go in mine) { go.sleeping = false; Refresh(go); }
            }
        }
        internal static void Build(Action make) => Build(() => { make(); return 0; });

        static void Refresh(GameObject go) { foreach (var c in go.components.ToArray()) c.Sync(); }
        internal static void RefreshTree(GameObject go) { foreach (var g in go.Tree().ToList()) Refresh(g); }

        internal static MethodInfo Method(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out var m)) return m;
            for (var b = t; m == null && b != null && b != typeof(MonoBehaviour); b = b.BaseType)
                m = b.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[(t, name)] = m;
        }

        internal static Type FindType(string name)
        {
            types ??= typeof(Engine).Assembly.GetTypes().Where(t => !t.IsNested || t.IsNestedPublic)
                .GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());
            return types.TryGetValue(name, out var t) ? t : typeof(Engine).Assembly.GetType(name);
        }

        internal static void DestroyNow(Object o)
        {
            if (o == null) return;
            if (o is GameObject go)
            {
                var tree = go.Tree().ToList();
                var scripts = tree.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
                foreach (var m in scripts) if (m.live) { m.live = false; m.Call("OnDisable"); }
                foreach (var m in scripts) if (m.awoken) m.Call("OnDestroy");
                go.transform._parent?.children.Remove(go.transform);
                go.transform._parent = null;
                foreach (var g in tree) { g.destroyed = true; g.components.ForEach(c => c.destroyed = true); objects.Remove(g); }
            }
            else if (o is Component c)
            {
                // Destroying a Transform does nothing here and logs nothing; Unity also keeps the
                // Transform but logs an error telling the caller to destroy the GameObject
                // instead.
                if (c is Transform) return;
                if (c is MonoBehaviour m)
                {
                    if (m.live) { m.live = false; m.Call("OnDisable"); }
                    if (m.awoken) m.Call("OnDestroy");
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else o.destroyed = true;
        }

        internal static void RequestLoad(int index, AsyncOperation op)
        {
            if (!scenes.ContainsKey(index)) Debug.LogError($"Scene with build index {index} couldn't be loaded because it has not been added to the build settings");
            else load = (index, op);
        }

        // Destroys every object not kept by DontDestroyOnLoad, then builds the scene; its objects wake after the build.
        internal static void LoadNow(int index)
        {
            foreach (var go in objects.Where(g => g.transform.parent == null && !g.dontDestroy).ToArray()) DestroyNow(go);
            var s = scenes[index];
            active = new Scene(s.name, index);
            Build(() => { try { s.build(); } catch (Exception e) { Debug.LogException(e); } });
        }

        // One frame: Start, Update, Invoke, coroutines, LateUpdate, then end-of-frame destroys and scene loads.
        internal static void Step()
        {
            frame++;
            // Each frame advances time by a fixed 1/30 second times timeScale, so with timeScale
            // 0.5 deltaTime is about 0.0167 and Time.time is just the sum of these steps; Unity
            // instead measures the real time the last frame took.
            Time.deltaTime = FrameTime * Time.timeScale;
            now += Time.deltaTime;
            var scripts = objects.ToArray().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (var m in scripts) if (m.live && !m.started) { m.started = true; m.Call("Start"); }
            foreach (var m in scripts) if (m.live && m.started) m.Call("Update");
            foreach (var i in invokes.ToArray())
            {
                if (!invokes.Contains(i) || i.due > now + 1e-6) continue;
                if (i.repeat > 0 && i.owner.alive) i.due += i.repeat; else invokes.Remove(i);
                if (!i.owner.alive) continue;
                if (Method(i.owner.GetType(), i.method) == null) Debug.LogError($"Trying to Invoke method: {i.owner.GetType().Name}.{i.method} couldn't be called.");
                else i.owner.Call(i.method);
            }
            foreach (var c in coroutines.ToArray()) if (!c.done && c.frame != frame && Ready(c)) Advance(c);
            coroutines.RemoveAll(c => c.done);
            foreach (var m in scripts) if (m.live && m.started) m.Call("LateUpdate");
            var due = doomed.Where(d => d.due <= now + 1e-6).ToList();
            doomed.RemoveAll(d => d.due <= now + 1e-6);
            foreach (var d in due) DestroyNow(d.obj);
            if (load is var (index, op))
            {
                load = null;
                LoadNow(index);
                if (op != null) op.isDone = true;
            }
            Input.EndFrame();
        }

        static bool Ready(Coroutine c)
        {
            if (!c.owner.alive) { c.done = true; return false; }
            switch (c.wait)
            {
                case WaitForSeconds _: return now + 1e-6 >= c.until;
                case Coroutine n: return n.done;
                case AsyncOperation a: return a.isDone;
                default: return true;
            }
        }

        // Runs a coroutine to its next yield; a finished one resumes the coroutine waiting on it.
        internal static void Advance(Coroutine c)
        {
            while (true)
            {
                c.frame = frame;
                bool more;
                try { more = c.routine.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; }
                if (!more || c.done)
                {
                    c.done = true;
                    var w = c.waiter;
                    if (w != null && !w.done && w.owner.alive) Advance(w);
                    return;
                }
                object y = c.routine.Current;
                if (y is System.Collections.IEnumerator e2) y = c.owner.StartCoroutine(e2);
                c.wait = y;
                if (y is WaitForSeconds s) c.until = now + s.seconds;
                if (y is Coroutine n && n.done) continue;
                if (y is Coroutine n2) n2.waiter = c;
                return;
            }
        }
    }

    public static class Time
    {
        public static float time => (float)Engine.now;
        public static float deltaTime { get; internal set; } = Engine.FrameTime;
        public static float timeScale { get; set; } = 1;
    }
}
