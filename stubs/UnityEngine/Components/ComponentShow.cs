// Helpers for the engine stand-in's component ShowState lines (engine stand-in; not a Unity type).
using System.Globalization;

namespace UnityEngine
{
    internal static class ComponentShow
    {
        internal static string F(float v) => v.ToString("0.###", CultureInfo.InvariantCulture);

        internal static string Name(Object o) => o == null ? "none" : o.name;

        // " color=(r,g,b,a)" unless white.
        internal static string Col(Color c) =>
            c.r == 1f && c.g == 1f && c.b == 1f && c.a == 1f ? "" : $" color=({F(c.r)},{F(c.g)},{F(c.b)},{F(c.a)})";

        internal static string Off(Behaviour b) => b.enabled ? "" : " enabled=false";
    }
}
