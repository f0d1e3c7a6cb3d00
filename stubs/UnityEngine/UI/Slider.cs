// Stand-in for Unity's UnityEngine.UI.Slider: keeps its value in its range (0 to 1 unless set),
// whole with wholeNumbers, and raises onValueChanged when it changes.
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

        public float minValue;
        public float maxValue = 1f;
        public bool wholeNumbers;

        public float value
        {
            get { return current; }
            set
            {
                float v = Mathf.Clamp(wholeNumbers ? Mathf.Round(value) : value, minValue, maxValue);
                if (current != v)
                {
                    current = v;
                    onValueChanged.Invoke(v);
                }
            }
        }
    }
}
