// The console host: does Unity's part (scenes, the frame loop, input) and reads one command a line.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

// Marks a static method of host/ that builds a scene; the host registers it by build index and name.
[AttributeUsage(AttributeTargets.Method)]
public class SceneAttribute : Attribute
{
    public readonly int buildIndex;
    public readonly string name;
    public SceneAttribute(int buildIndex, string name) { this.buildIndex = buildIndex; this.name = name; }
}

public static class Host
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    static string Env(string name, string otherwise) => Environment.GetEnvironmentVariable(name) ?? otherwise;

    // Starts the game afresh: settings from the environment (the data folder may be given), scenes registered,
    // build index 0 loaded when a scene has it, else an empty scene.
    public static void Start(string dataFolder = null)
    {
        string[] size = Env("GAME_SCREEN", "1125x2436").Split('x');
        Engine.Init(dataFolder ?? Env("GAME_DATA", "data"), int.Parse(size[0]), int.Parse(size[1]),
            int.Parse(Env("GAME_SEED", "1")), Env("GAME_ONLINE", "0") == "1");
        foreach (var m in typeof(Host).Assembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
            if (m.GetCustomAttribute<SceneAttribute>() is SceneAttribute s)
                Engine.RegisterScene(s.buildIndex, s.name, (Action)m.CreateDelegate(typeof(Action)));
        staged.Clear();
        if (Engine.scenes.ContainsKey(0)) Engine.LoadNow(0);
    }

    // Starts the game afresh with a new empty data folder (for tests); returns the folder.
    public static string StartFresh()
    {
        string data = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
        Start(data);
        return data;
    }

    // Runs commands, one a line, and returns what they and the game printed.
    public static string Run(string commands)
    {
        var old = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try { Loop(new StringReader(commands)); }
        finally { Console.SetOut(old); }
        return output.ToString();
    }

    public static void Loop(TextReader input)
    {
        string line;
        while ((line = input.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            bool more;
            try { more = Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)); }
            catch (Exception e) { Console.WriteLine("? " + (e is TargetInvocationException t ? t.InnerException : e).Message); more = true; }
            if (Engine.quit) Console.WriteLine("Application quit.");
            if (!more || Engine.quit) return;
        }
    }

    static bool Command(string[] w)
    {
        if (w[0] != "add" && w[0] != "set") Wake();
        switch (w[0])
        {
            case "wait":
                for (int i = (int)Math.Round(F(w[1]) / Engine.FrameTime); i > 0 && !Engine.quit; i--) Engine.Step();
                break;
            case "press": Press(w[1], w.Skip(2).ToArray()); break;
            case "tap":
                Input.mouse = new Vector3(F(w[1]), F(w[2]));
                Input.held = true; Engine.Step();
                Input.held = false; Engine.Step();
                break;
            case "drag":
                Vector3 a = new Vector3(F(w[1]), F(w[2])), b = new Vector3(F(w[3]), F(w[4]));
                Input.held = true;
                for (int i = 0; i <= 5; i++) { Input.mouse = Vector3.Lerp(a, b, i / 5f); Engine.Step(); }
                Input.held = false; Engine.Step();
                break;
            case "key":
                var k = Enum.Parse<KeyCode>(w[1], true);
                Input.keys.Add(k); Engine.Step(); Input.keys.Remove(k);
                break;
            case "show": Show(w.Length > 1 ? string.Join(" ", w.Skip(1)) : null); break;
            case "add": Add(w.Skip(1).ToArray()); break;
            case "set": Set(w[1], w.Skip(2).ToArray()); break;
            case "quit": return false;
            default: Console.WriteLine("? commands: wait S | press Type.Method [arg] | tap X Y | drag X1 Y1 X2 Y2 | key NAME | show [Name] | add Type... | set Name.field value | quit"); break;
        }
        return true;
    }

    static float F(string s) => float.Parse(s, Inv);
    static Type TypeNamed(string name) => Engine.FindType(name) ?? throw new ArgumentException("no type " + name);
    static GameObject Named(string name) =>
        Engine.objects.Where(g => g.name == name).OrderBy(g => !g.activeInHierarchy).FirstOrDefault() ?? throw new ArgumentException("no object " + name);

    // Calls a public method of the active component of that type, as a Button's onClick does, then runs one frame.
    static void Press(string target, string[] arg)
    {
        int dot = target.LastIndexOf('.');
        Type type = TypeNamed(target.Substring(0, dot));
        string name = target.Substring(dot + 1);
        var c = Object.FindObjectsOfType(type).FirstOrDefault() ?? throw new ArgumentException("no active " + type.Name);
        var m = type.GetMethods().FirstOrDefault(x => x.Name == name && x.GetParameters().Length == (arg.Length > 0 ? 1 : 0))
            ?? throw new ArgumentException($"no method {name}");
        try { m.Invoke(c, arg.Length > 0 ? new[] { Parse(arg, m.GetParameters()[0].ParameterType) } : null); }
        catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        Engine.Step();
    }

    // Objects made by `add`: they wake (Awake, OnEnable) at the next command other than add/set, as the editor's
    // Play does after Add Component and the inspector, so `set` values are in place for Awake.
    static readonly System.Collections.Generic.List<GameObject> staged = new System.Collections.Generic.List<GameObject>();

    // Makes an object with these components in the current scene, its null inspector fields filled; it wakes later.
    // It and the objects made for its fields outlive scene loads (the logo scene soon moves on to the map).
    static void Add(string[] typeNames)
    {
        var types = typeNames.Select(TypeNamed).ToArray();
        int made = Engine.objects.Count;
        var go = new GameObject(types[0].Name) { sleeping = true };
        staged.Add(go);
        foreach (var c in types.Select(go.AddComponent).ToArray()) Fill(c);
        foreach (var g in Engine.objects.Skip(made)) g.dontDestroy = true;
    }

    static void Wake()
    {
        foreach (var go in staged) { go.sleeping = false; Engine.RefreshTree(go); }
        staged.Clear();
    }

    // Fills null inspector fields (public or [SerializeField]) of object types with new objects named after the field.
    public static void Fill(Component c)
    {
        for (var t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component) && t != null; t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                Type ft = f.FieldType;
                if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(HideInInspector)) || f.IsNotSerialized
                    || (f.GetValue(c) as Object) != null || ft.IsAbstract) continue;
                if (ft == typeof(GameObject)) f.SetValue(c, new GameObject(f.Name));
                else if (typeof(Component).IsAssignableFrom(ft)) f.SetValue(c, new GameObject(f.Name).AddComponent(ft));
                else if (f.GetValue(c) == null && (ft.IsArray && ft.GetArrayRank() == 1 || ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>)))
                    f.SetValue(c, ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : Activator.CreateInstance(ft)); // never null in Unity
            }
    }

    // Sets an inspector value: a field or property of a component on the object Name (Transform's position too),
    // `Name.active true/false`, or lists and nested classes as JSON (as in Resources data).
    static void Set(string target, string[] value)
    {
        int dot = target.LastIndexOf('.');
        var go = Named(target.Substring(0, dot));
        string name = target.Substring(dot + 1), text = string.Join(" ", value);
        if (name == "active") { go.SetActive(bool.Parse(text)); return; }
        const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        foreach (var c in go.components.ToArray())
        {
            if (c.GetType().GetField(name, all) is FieldInfo f)
            {
                if (text.StartsWith("[") || text.StartsWith("{"))
                    Resources.Fill(c, System.Text.Json.JsonDocument.Parse("{\"" + name + "\":" + text + "}").RootElement, go);
                else f.SetValue(c, Parse(value, f.FieldType));
                return;
            }
            if (c.GetType().GetProperty(name, all) is PropertyInfo p && p.CanWrite) { p.SetValue(c, Parse(value, p.PropertyType)); return; }
        }
        throw new ArgumentException($"no field {name} on {go.name}");
    }

    static object Parse(string[] w, Type t)
    {
        if (t == typeof(string)) return string.Join(" ", w);
        if (t == typeof(Vector3) || t == typeof(Vector2))
        {
            var v = new Vector3(F(w[0]), F(w[1]), w.Length > 2 ? F(w[2]) : 0);
            return t == typeof(Vector3) ? v : (object)(Vector2)v;
        }
        if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
        {
            Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
            var items = Array.CreateInstance(et, w.Length);
            for (int i = 0; i < w.Length; i++) items.SetValue(Parse(new[] { w[i] }, et), i);
            return t.IsArray ? items : Activator.CreateInstance(t, items);
        }
        if (t == typeof(bool)) return bool.Parse(w[0]);
        if (t.IsEnum) return Enum.Parse(t, w[0]);
        if (t.IsPrimitive) return Convert.ChangeType(double.Parse(w[0], Inv), t, Inv);
        if (t == typeof(GameObject)) return Named(w[0]);
        if (typeof(Component).IsAssignableFrom(t)) return Named(w[0]).GetComponent(t);
        throw new ArgumentException("cannot read a " + t.Name);
    }

    // The screen: active objects as an indented tree with their screen position and what their components hold.
    static void Show(string name)
    {
        var roots = Engine.objects.Where(g => g.activeInHierarchy && (name == null ? g.transform.parent == null : g.name == name)).Take(name == null ? int.MaxValue : 1).ToList();
        if (roots.Count == 0) Console.WriteLine(name == null ? "(nothing active)" : "(no active " + name + ")");
        foreach (var go in roots) Show(go, "");
    }

    static void Show(GameObject go, string indent)
    {
        Vector3 p = go.transform.position;
        Camera cam = Camera.main;
        bool overlay = go.GetComponentInParent<Canvas>() is Canvas canvas && canvas.renderMode == RenderMode.ScreenSpaceOverlay;
        string at = cam != null && !overlay ? $"({Math.Round(cam.WorldToScreenPoint(p).x)}, {Math.Round(cam.WorldToScreenPoint(p).y)})"
            : string.Format(Inv, "({0:0.##}, {1:0.##}, {2:0.##})", p.x, p.y, p.z);
        var states = go.components.Select(c => c.ShowState()).Where(s => s != null);
        Console.WriteLine(indent + go.name + " " + at + string.Concat(states.Select(s => " | " + s)));
        foreach (Transform child in (IEnumerable)go.transform)
            if (child.gameObject.activeSelf) Show(child.gameObject, indent + "  ");
    }
}
