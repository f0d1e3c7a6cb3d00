// Stand-in for the ButtonManager of InControl's InterfaceMovement example: holds the focused
// button that the example's Button and ButtonFocus read, and moves the focus to the button linked
// on the side the active device's direction was pressed to.
using InControl;
using UnityEngine;

namespace InterfaceMovement
{
    public class ButtonManager : MonoBehaviour
    {
        public Button focusedButton;

        void Update()
        {
            TwoAxisInputControl direction = InputManager.ActiveDevice.Direction;
            if (direction.Up.WasPressed)
            {
                MoveFocusTo(focusedButton.up);
            }
            if (direction.Down.WasPressed)
            {
                MoveFocusTo(focusedButton.down);
            }
            if (direction.Left.WasPressed)
            {
                MoveFocusTo(focusedButton.left);
            }
            if (direction.Right.WasPressed)
            {
                MoveFocusTo(focusedButton.right);
            }
        }

        void MoveFocusTo(Button button)
        {
            if (button != null)
            {
                focusedButton = button;
            }
        }
    }
}
