// Stand-in for InControl's InControlManager: keeps the native input options set on it; there are
// no devices to read.
using UnityEngine;

namespace InControl
{
    public class InControlManager : MonoBehaviour
    {
        public bool enableNativeInput;
        public bool nativeInputEnableXInput;
    }
}
