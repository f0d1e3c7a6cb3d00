// Stand-in for Standard Assets' UnityStandardAssets.ImageEffects.SunShafts: nothing is rendered.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class SunShafts : MonoBehaviour
    {
    }
}
