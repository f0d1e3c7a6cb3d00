// Stand-in for Unity's UnityEngine.UI.Selectable and its Navigation: keeps whether it is
// interactable and its navigation links; no input reaches it.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct Navigation
    {
        public enum Mode
        {
            Automatic = 3,
            Explicit = 4
        }

        public Mode mode;
        public Selectable selectOnLeft;
        public Selectable selectOnRight;
        public Selectable selectOnUp;
        public Selectable selectOnDown;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public Navigation navigation = new Navigation { mode = Navigation.Mode.Automatic };
    }
}
