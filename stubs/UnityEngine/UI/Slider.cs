// Stand-in for Unity's UnityEngine.UI.Slider: keeps its value between 0 and 1 (its default
// range) and raises onValueChanged when it changes.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [System.Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        float current;

        public SliderEvent onValueChanged = new SliderEvent();

        public float value
        {
            get { return current; }
            set
            {
                float v = Mathf.Clamp01(value);
                if (current != v)
                {
                    current = v;
                    onValueChanged.Invoke(v);
                }
            }
        }
    }
}
