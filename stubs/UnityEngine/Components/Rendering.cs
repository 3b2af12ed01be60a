// Stand-in for UnityEngine's Renderer, SpriteRenderer, Sprite, Material and Gizmos (engine stand-in; nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetFloat(string name, float value) { floats[name] = value; }

        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;
    }

    public class Renderer : Component
    {
        public int sortingOrder { get; set; }

        internal override string ShowState() => "order=" + sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        internal override string ShowState() =>
            "sprite=" + ComponentShow.Name(sprite) + " " + base.ShowState() + ComponentShow.Col(color);
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        /// <summary>
        /// Draws nothing in this stub; Unity's Gizmos.DrawLine draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
