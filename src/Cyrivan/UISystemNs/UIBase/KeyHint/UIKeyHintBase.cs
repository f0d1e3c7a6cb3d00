using UnityEngine;

namespace Cyrivan.UISystemNs.UIBase.KeyHint
{
    /// <summary>
    /// A key hint shows a key's picture for the device in use and what it does.
    /// </summary>
    public abstract class UIKeyHintBase : MonoBehaviour
    {
        public enum PS4Key
        {
            Cross,
            Circle,
            Square,
            Triangle,
            L1,
            R1,
            L2,
            R2,
        }

        public enum XboxKey
        {
            A,
            B,
            X,
            Y,
            LB,
            RB,
            LT,
            RT,
        }

        public enum PCKey
        {
            Keyboard,
            MouseLeft,
            MouseRight,
            MouseMiddle,
        }

        /// <summary>
        /// What a binding's name stands for: a mouse button, or else a keyboard key.
        /// </summary>
        public static PCKey PcKeyOf(string buttonName)
        {
            switch (buttonName)
            {
                case "Left Mouse Button":
                    return PCKey.MouseLeft;
                case "Right Mouse Button":
                    return PCKey.MouseRight;
                case "Middle Mouse Button":
                    return PCKey.MouseMiddle;
                default:
                    return PCKey.Keyboard;
            }
        }
    }
}
