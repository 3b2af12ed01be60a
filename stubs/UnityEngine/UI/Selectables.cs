// Stand-in for UnityEngine.UI's Selectable and Button (engine stand-in; interactable and onClick, no input handling).
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        internal override string ShowState() => "button" + (interactable ? "" : " interactable=false") + ComponentShow.Off(this);
    }
}
