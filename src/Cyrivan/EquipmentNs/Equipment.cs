using UnityEngine;

namespace Cyrivan.EquipmentNs
{
    /// <summary>
    /// A held item that moves as it is used (a drill's bit turning): its animator's "Animate" is
    /// on for the time asked.
    /// </summary>
    public class Equipment : MonoBehaviour
    {
        private float left;

        public void ToggleAnimate(float time)
        {
            left = time;
            SetAnimate(true);
        }

        private void Update()
        {
            if (left <= 0f)
            {
                return;
            }
            left -= Time.deltaTime;
            if (left <= 0f)
            {
                SetAnimate(false);
            }
        }

        private void SetAnimate(bool value)
        {
            Animator animator = GetComponentInChildren<Animator>();
            if (animator != null)
            {
                animator.SetBool("Animate", value);
            }
        }
    }
}
