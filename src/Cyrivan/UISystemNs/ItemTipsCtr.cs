using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The item tooltip panel of the HUD.
    /// </summary>
    public class ItemTipsCtr : MonoBehaviour
    {
    }
}
