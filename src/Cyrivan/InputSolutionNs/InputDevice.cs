/*
 * Input device kinds: mouse with keyboard, and two gamepads. Max is three.
 */
namespace Cyrivan.InputSolutionNs
{
    /// <summary>
    /// 输入设备类型
    /// </summary>
    public enum InputDevice
    {
        MouseKeyboard,
        XboxJoystick,
        Ps4Joystick,

        Max
    }
}
