// Stand-in for the ButtonManager of InControl's InterfaceMovement example: holds the focused
// button that the example's Button and ButtonFocus read; the stand-in's device never moves it.
using UnityEngine;

namespace InterfaceMovement
{
    public class ButtonManager : MonoBehaviour
    {
        public Button focusedButton;
    }
}
