// Stand-in for UnityEngine.UI.Button (engine not available here): onClick fires when the host clicks it.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        [System.Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }
    }
}
