using UnityEngine;

namespace Cyrivan.DoodadNs
{
    /// <summary>
    /// A bed in the scene that an ISleeper lies down on and gets up from.
    /// </summary>
    public class Bed : MonoBehaviour
    {
    }
}
