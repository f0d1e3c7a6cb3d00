// Stand-in for Unity's UnityEngine.UI.Button: onClick keeps its listeners and runs them on
// Invoke; no pointer clicks it.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        [System.Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}
