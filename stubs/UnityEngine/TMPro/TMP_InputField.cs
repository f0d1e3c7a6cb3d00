// Stand-in for TextMesh Pro's TMPro.TMP_InputField: keeps its text; no keyboard reaches it, so it
// is never focused and onEndEdit is raised by no one here.
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        [System.Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        public string text = "";
        public SubmitEvent onEndEdit = new SubmitEvent();

        public bool isFocused
        {
            get { return false; }
        }

        public void ActivateInputField()
        {
        }
    }
}
