using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// Keeps which control of a screen a gamepad or the keyboard starts from, and hands it to the
    /// event system.
    /// </summary>
    public class UguiSetFirstSelect : MonoBehaviour
    {
        public Selectable first;

        public void SetFirst(Selectable selectable)
        {
            first = selectable;
        }

        public void SetFirstToEventSystem()
        {
            EventSystem.current.firstSelectedGameObject = first == null ? null : first.gameObject;
        }

        /// <summary>
        /// Selects the first control; without force only when nothing is selected.
        /// </summary>
        public void SelectFirst(bool force)
        {
            SetFirstToEventSystem();
            if (first != null && (force || EventSystem.current.currentSelectedGameObject == null))
            {
                EventSystem.current.SetSelectedGameObject(first.gameObject);
            }
        }
    }
}
