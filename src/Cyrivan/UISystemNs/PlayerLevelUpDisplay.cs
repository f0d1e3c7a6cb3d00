using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The player's level-up panel of the HUD.
    /// </summary>
    public class PlayerLevelUpDisplay : MonoBehaviour
    {
    }
}
