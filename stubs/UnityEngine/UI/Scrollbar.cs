// Stand-in for Unity's UnityEngine.UI.Scrollbar: keeps its value between 0 and 1.
namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
        float current;

        public float value
        {
            get { return current; }
            set { current = Mathf.Clamp01(value); }
        }
    }
}
