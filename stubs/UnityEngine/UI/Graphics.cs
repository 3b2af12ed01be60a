// Stand-in for UnityEngine.UI's Graphic, Image and Text (engine stand-in; they hold what they show, nothing is drawn).
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        float fill = 1f;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }

        internal override string ShowState() =>
            "sprite=" + ComponentShow.Name(sprite) + (fillAmount != 1f ? " fill=" + ComponentShow.F(fillAmount) : "")
            + ComponentShow.Col(color) + ComponentShow.Off(this);
    }

    public class Text : Graphic
    {
        /// <summary>
        /// Setting null stores null in this stub, unlike Unity, whose Text setter stores an empty
        /// string instead.
        /// </summary>
        public string text { get; set; } = "";

        internal override string ShowState() =>
            "text=\"" + text.Replace("\n", "\\n") + "\"" + ComponentShow.Col(color) + ComponentShow.Off(this);
    }
}
