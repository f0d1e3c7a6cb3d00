// Stand-in for InControl's InControlManager: keeps the native input options set on it; each frame
// it updates the input (the player action sets).
using UnityEngine;

namespace InControl
{
    public class InControlManager : MonoBehaviour
    {
        public bool enableNativeInput;
        public bool nativeInputEnableXInput;

        void Update()
        {
            InputManager.UpdateInternal();
        }
    }
}
