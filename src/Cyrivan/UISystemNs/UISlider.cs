using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// A bar (health, stamina, progress): its fill is scaled along x to the value, 0 to 1.
    /// </summary>
    public class UISlider : MonoBehaviour
    {
        public RectTransform fill;

        [SerializeField]
        [Range(0, 1)]
        float value = 1f;

        public float Value
        {
            get
            {
                return value;
            }
            set
            {
                this.value = Mathf.Clamp01(value);
                Vector3 scale = fill.localScale;
                scale.x = this.value;
                fill.localScale = scale;
            }
        }
    }
}
