// Stand-in for Unity's UnityEngine.UI.Toggle: keeps whether it is on.
namespace UnityEngine.UI
{
    public class Toggle : Selectable
    {
        public bool isOn;
    }
}
