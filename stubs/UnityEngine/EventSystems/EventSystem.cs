// Stand-in for Unity's UnityEngine.EventSystems.EventSystem: no pointer or navigation input
// reaches it; it keeps the selected object and tells a newly selected one's select handlers, as
// Unity does. The enabled one is EventSystem.current.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        public GameObject firstSelectedGameObject { get; set; }

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected)
        {
            if (selected == currentSelectedGameObject)
            {
                return;
            }
            currentSelectedGameObject = selected;
            if (selected != null)
            {
                foreach (ISelectHandler handler in selected.GetComponents<ISelectHandler>())
                {
                    handler.OnSelect(new BaseEventData());
                }
            }
        }

        protected virtual void OnEnable()
        {
            current = this;
        }

        protected virtual void OnDisable()
        {
            if (current == this)
            {
                current = null;
            }
        }
    }
}
