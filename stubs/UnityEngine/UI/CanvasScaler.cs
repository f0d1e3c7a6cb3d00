// Stand-in for Unity's UnityEngine.UI.CanvasScaler: nothing is scaled.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
    }
}
