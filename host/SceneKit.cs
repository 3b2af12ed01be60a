// Helpers the scene files use to lay out a scene's objects as the editor would; no game behaviour here.
using System;
using System.Linq;
using UnityEngine;

public static class SceneKit
{
    // The object at a '/'-separated path from the roots of the scene being built (not objects kept from an earlier
    // scene), made (active) where missing, with these components.
    public static GameObject Obj(string path, params Type[] components)
    {
        GameObject go = null;
        foreach (string part in path.Split('/'))
        {
            Transform found = go == null ? Engine.objects.FirstOrDefault(g => g.sleeping && g.name == part && g.transform.parent == null)?.transform : go.transform.Find(part);
            if (found == null || (go == null && found.parent != null))
            {
                var made = new GameObject(part);
                if (go != null) made.transform.SetParent(go.transform, false);
                go = made;
            }
            else go = found.gameObject;
        }
        foreach (var t in components) if (go.GetComponent(t) == null) go.AddComponent(t);
        return go;
    }

    // Gives the object n children (named name_0 .. name_{n-1}) where it has fewer; returns the object.
    public static GameObject Kids(GameObject go, int n, params Type[] components)
    {
        for (int i = go.transform.childCount; i < n; i++)
        {
            var kid = new GameObject(go.name + "_" + i, components);
            kid.transform.SetParent(go.transform, false);
        }
        return go;
    }

    // Adds T to the object at path; its null inspector fields get new objects made under the object at under.
    // preset sets fields first, as the designer dragged existing objects into them.
    public static T Add<T>(string path, string under, Action<T> preset = null) where T : Component
    {
        GameObject go = Obj(path), parent = Obj(under);
        int n = Engine.objects.Count;
        var c = go.AddComponent<T>();
        preset?.Invoke(c);
        Host.Fill(c);
        foreach (var made in Engine.objects.Skip(n).Where(g => g.transform.parent == null).ToList()) made.transform.SetParent(parent.transform, false);
        return c;
    }

    // The descendant at a '/'-separated path of child indexes ("0/1/1"), children made where missing, with these components.
    public static GameObject At(GameObject go, string indexes, params Type[] components)
    {
        foreach (int i in indexes.Split('/').Select(int.Parse)) go = Kids(go, i + 1).transform.GetChild(i).gameObject;
        foreach (var t in components) if (go.GetComponent(t) == null) go.AddComponent(t);
        return go;
    }

    // The object an inspector field (public or private) of c holds: a GameObject, or a component's object.
    public static GameObject F(Component c, string field)
    {
        object v = c.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(c);
        return v as GameObject ?? (v as Component)?.gameObject;
    }

    // Moves objects under parent (keeping their local positions); returns parent.
    public static GameObject Put(GameObject parent, params GameObject[] kids)
    {
        foreach (var kid in kids) kid.transform.SetParent(parent.transform, false);
        return parent;
    }

    // The analytics object (Google Analytics with GAManager and FBAManager), unless one is kept from an earlier scene.
    public static void Analytics()
    {
        if (GAManager.ins != null) return;
        var ga = Obj("GoogleAnalyticsV4", typeof(GoogleAnalyticsV4), typeof(GAManager), typeof(FBAManager));
        ga.GetComponent<GAManager>().googleAnalyticsV4 = ga.GetComponent<GoogleAnalyticsV4>();
    }

    // Makes objects inactive, as they are saved in the scene.
    public static void Off(params GameObject[] gos) { foreach (var go in gos) go.SetActive(false); }

    // Fills null inspector fields of asset type A (AudioClip, Sprite, Material...) with new assets named after the field.
    public static void Assets<A>(Component c) where A : UnityEngine.Object, new()
    {
        foreach (var f in c.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
            if (f.FieldType == typeof(A) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && (f.GetValue(c) as A) == null)
                f.SetValue(c, new A { name = f.Name });
    }
}
