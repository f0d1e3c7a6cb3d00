using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The festival notice of the HUD.
    /// </summary>
    public class FestivalTipMgr : MonoBehaviour
    {
    }
}
