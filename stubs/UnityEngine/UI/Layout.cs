// Stand-in for UnityEngine.UI's CanvasScaler, GridLayoutGroup, LayoutElement and AspectRatioFitter (engine stand-in; values held, no layout done).
namespace UnityEngine.UI
{
    public class CanvasScaler : MonoBehaviour
    {
        public float matchWidthOrHeight { get; set; }

        internal override string ShowState() => "scaler match=" + ComponentShow.F(matchWidthOrHeight);
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        /// <summary>
        /// Unity raises a constraintCount below 1 to 1; this stub keeps it.
        /// </summary>
        public int constraintCount { get; set; } = 2;
        public Vector2 spacing { get; set; }

        internal override string ShowState() =>
            $"grid columns={constraintCount} spacing=({ComponentShow.F(spacing.x)},{ComponentShow.F(spacing.y)})";
    }

    public class LayoutElement : MonoBehaviour
    {
        public float minHeight { get; set; } = -1f;

        internal override string ShowState() => "layout minHeight=" + ComponentShow.F(minHeight);
    }

    public class AspectRatioFitter : MonoBehaviour
    {
        public float aspectRatio { get; set; } = 1f;

        internal override string ShowState() => "aspect=" + ComponentShow.F(aspectRatio) + ComponentShow.Off(this);
    }
}
