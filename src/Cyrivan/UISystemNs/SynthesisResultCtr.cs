using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The crafting screen's result panel, where the made item is shown.
    /// </summary>
    public class SynthesisResultCtr : MonoBehaviour
    {
    }
}
