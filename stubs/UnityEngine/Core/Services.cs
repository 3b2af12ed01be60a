// Stand-in for UnityEngine's Input, Screen, Random, Debug, Application, PlayerPrefs and SceneManager (engine stand-in).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    // Set by the host before each frame.
    public static class Input
    {
        internal static Vector3 mouse;
        internal static bool held, wasHeld;
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();
        internal static readonly List<Touch> touchList = new List<Touch>();
        public static Vector3 mousePosition => mouse;
        /// <summary>
        /// Only button 0 can ever read as pressed here; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && held && !wasHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && !held && wasHeld;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !lastKeys.Contains(key);
        public static int touchCount => touchList.Count;
        public static Touch GetTouch(int index) => touchList[index];
        internal static void EndFrame() { wasHeld = held; lastKeys = new HashSet<KeyCode>(keys); }
        internal static void Clear() { held = wasHeld = false; mouse = Vector3.zero; keys.Clear(); lastKeys.Clear(); touchList.Clear(); }
    }

    public static class Screen
    {
        public static int width => Engine.screenWidth;
        public static int height => Engine.screenHeight;
        /// <summary>
        /// The refresh rate is always 60 here; Unity reports the display's actual rate.
        /// </summary>
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
    }

    public static class Random
    {
        /// <summary>
        /// Seeded with 1 at start, so runs repeat until InitState is called; Unity seeds randomly
        /// at startup.
        /// </summary>
        static System.Random rng = new System.Random(1);
        public static void InitState(int seed) => rng = new System.Random(seed);
        public static float value => (float)rng.NextDouble();
        /// <summary>
        /// NextDouble stays below 1, so maxInclusive is not returned here, while Unity's float
        /// Range can return it.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)rng.NextDouble() * (maxInclusive - minInclusive);
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : minInclusive + rng.Next(maxExclusive - minInclusive);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message ?? "Null");
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + (message ?? "Null"));
        public static void LogError(object message) => Console.WriteLine("Error: " + (message ?? "Null"));
        public static void LogException(Exception e) =>
            LogError($"{e.GetType().Name}: {e.Message}\n{string.Join("\n", (e.StackTrace ?? "").Split('\n').Where(l => !l.Contains(" System.Reflection.")).Take(3))}");
    }

    public static class Application
    {
        public static string persistentDataPath => Engine.dataPath;
        public static NetworkReachability internetReachability =>
            Engine.online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
        public static void Quit() { Engine.quit = true; }
    }

    // Kept in <data>/PlayerPrefs.json, written on each change.
    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> prefs;
        static string File => Path.Combine(Engine.dataPath, "PlayerPrefs.json");
        static Dictionary<string, object> P
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, object>();
                if (System.IO.File.Exists(File))
                    foreach (var p in JsonDocument.Parse(System.IO.File.ReadAllText(File)).RootElement.EnumerateObject())
                        prefs[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString()
                            : p.Value.GetRawText().IndexOfAny(new[] { '.', 'E', 'e' }) >= 0 ? p.Value.GetSingle() : (object)p.Value.GetInt32();
                return prefs;
            }
        }
        /// <summary>
        /// Every set writes the file at once; Unity keeps changes in memory until Save or quit.
        /// </summary>
        static void Set(string key, object value) { P[key] = value; Save(); }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => P.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => P.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => P.ContainsKey(key);
        public static void DeleteKey(string key) { P.Remove(key); Save(); }
        public static void Save()
        {
            var o = new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
            string V(object v) => v is float f ? f.ToString("0.0######", CultureInfo.InvariantCulture) : v is int i ? i.ToString() : JsonSerializer.Serialize(v, o);
            System.IO.File.WriteAllText(File, "{\n" + string.Join(",\n", P.Select(kv => $"  {JsonSerializer.Serialize(kv.Key, o)}: {V(kv.Value)}")) + "\n}\n");
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
        public string name { get; }
        public int buildIndex { get; }
    }

    // Scenes are registered by the host by build index and name; a load happens at the end of the frame.
    public static class SceneManager
    {
        public static Scene GetActiveScene() => Engine.active;
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestLoad(sceneBuildIndex, null);
        public static void LoadScene(string sceneName) => LoadScene(Engine.SceneIndex(sceneName));
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            var op = new AsyncOperation();
            Engine.RequestLoad(sceneBuildIndex, op);
            return op;
        }
    }
}
