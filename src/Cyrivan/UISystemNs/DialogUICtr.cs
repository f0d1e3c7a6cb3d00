using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The dialog panel of the HUD, under UIStateComm's dialog parent.
    /// </summary>
    public class DialogUICtr : MonoBehaviour
    {
    }
}
