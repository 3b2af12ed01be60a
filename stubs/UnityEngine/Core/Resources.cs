// Stand-in for UnityEngine's Resources: assets and prefabs read from Resources/<path>.json, text assets (engine stand-in).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        internal static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => Load(path, typeof(Object));
        // Loading a path twice gives the same object.
        public static Object Load(string path, Type systemTypeInstance)
        {
            bool text = systemTypeInstance == typeof(TextAsset);
            string key = (text ? "text:" : "") + path;
            if (!cache.TryGetValue(key, out var o))
            {
                // Assets come from .json or .txt files in a Resources folder beside the program,
                // not from assets imported into a Unity project; a path with neither file gives
                // null, as in Unity.
                string file = Path.Combine(Root, path + ".json");
                if (!File.Exists(file)) { file = Path.Combine(Root, path + ".txt"); text = true; }
                if (!File.Exists(file)) return null;
                string s = File.ReadAllText(file);
                o = cache[key] = text ? new TextAsset(s) : Read(JsonDocument.Parse(s).RootElement);
                o.name = Path.GetFileName(path);
            }
            return systemTypeInstance.IsInstanceOfType(o) ? o : null;
        }
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir, "*.*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Path.GetRelativePath(Root, f)).Select(f => Path.ChangeExtension(f, null).Replace('\\', '/'))
                .Select(p => Load(p, systemTypeInstance)).Where(o => o != null).ToArray();
        }

        // A ScriptableObject asset names its "$class"; anything else is a prefab: a template outside the scene.
        static Object Read(JsonElement e)
        {
            if (e.TryGetProperty("$class", out var cls))
            {
                var so = ScriptableObject.CreateInstance(Engine.FindType(cls.GetString()));
                Fill(so, e, null);
                return so;
            }
            var fills = new List<(Component, JsonElement)>();
            Engine.loadingTemplate = true;
            GameObject root;
            try { root = Node(e, null, fills); }
            finally { Engine.loadingTemplate = false; }
            foreach (var (c, j) in fills) Fill(c, j, root);
            return root;
        }

        static GameObject Node(JsonElement e, Transform parent, List<(Component, JsonElement)> fills)
        {
            var go = new GameObject(e.GetProperty("name").GetString());
            if (e.TryGetProperty("active", out var a)) go.active = a.GetBoolean();
            if (e.TryGetProperty("tag", out var tag)) go.tag = tag.GetString();
            go.transform.SetParent(parent, false);
            if (e.TryGetProperty("position", out var p)) go.transform.localPosition = (Vector3)Value(p, typeof(Vector3), null);
            if (e.TryGetProperty("scale", out var s)) go.transform.localScale = (Vector3)Value(s, typeof(Vector3), null);
            if (e.TryGetProperty("components", out var cs))
                foreach (var c in cs.EnumerateArray())
                    fills.Add((go.AddComponent(Engine.FindType(c.GetProperty("$class").GetString())), c));
            if (e.TryGetProperty("children", out var ch))
                foreach (var c in ch.EnumerateArray()) Node(c, go.transform, fills);
            return go;
        }

        // Sets fields or properties by name; a prefab's object references name an object of the prefab or a Resources path.
        internal static void Fill(object target, JsonElement e, GameObject root)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (var p in e.EnumerateObject())
            {
                if (p.Name == "$class") continue;
                Type t = target.GetType();
                FieldInfo f = null; PropertyInfo pr = null;
                for (; t != null && f == null && pr == null; t = t.BaseType)
                {
                    f = t.GetField(p.Name, all | BindingFlags.DeclaredOnly);
                    pr = f == null ? t.GetProperty(p.Name, all | BindingFlags.DeclaredOnly) : null;
                }
                if (f != null) f.SetValue(target, Value(p.Value, f.FieldType, root));
                else if (pr != null && pr.CanWrite) pr.SetValue(target, Value(p.Value, pr.PropertyType, root));
                else Debug.LogWarning($"Resources: {target.GetType().Name} has no member {p.Name}");
            }
        }

        static object Value(JsonElement v, Type t, GameObject root)
        {
            if (v.ValueKind == JsonValueKind.Null) return null;
            if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (t == typeof(bool)) return v.GetBoolean();
            if (t == typeof(char)) return v.GetString()[0];
            if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt64());
            if (t.IsPrimitive) return Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
            if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Color))
            {
                float[] n = v.EnumerateArray().Select(x => (float)x.GetDouble()).ToArray();
                float At(int i, float d) => i < n.Length ? n[i] : d;
                if (t == typeof(Vector2)) return new Vector2(At(0, 0), At(1, 0));
                if (t == typeof(Vector3)) return new Vector3(At(0, 0), At(1, 0), At(2, 0));
                return new Color(At(0, 0), At(1, 0), At(2, 0), At(3, 1));
            }
            if (typeof(Object).IsAssignableFrom(t)) return Reference(v.GetString(), t, root);
            if (t.IsArray)
            {
                var items = v.EnumerateArray().ToArray();
                var arr = Array.CreateInstance(t.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) arr.SetValue(Value(items[i], t.GetElementType(), root), i);
                return arr;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var x in v.EnumerateArray()) list.Add(Value(x, t.GetGenericArguments()[0], root));
                return list;
            }
            object o = Activator.CreateInstance(t, true);
            Fill(o, v, root);
            return o;
        }

        static Object Reference(string name, Type t, GameObject root)
        {
            GameObject go = root?.Tree().FirstOrDefault(g => g.name == name);
            if (go != null) return t == typeof(GameObject) ? go : go.GetComponent(t);
            Object o = Load(name, t);
            if (o != null || typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject)) return o;
            // A reference that names no object of the prefab and no loadable asset still gives a
            // new, otherwise empty object of the requested type carrying that name, unless the
            // type is a component or GameObject, which gives null.
            o = (Object)Activator.CreateInstance(t, true);
            o.name = name;
            return o;
        }
    }
}
