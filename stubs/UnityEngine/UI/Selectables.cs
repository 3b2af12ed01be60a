// Stand-in for UnityEngine.UI's Selectable and Button (engine stand-in; interactable, no input handling).
namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        internal override string ShowState() => "button" + (interactable ? "" : " interactable=false") + ComponentShow.Off(this);
    }
}
