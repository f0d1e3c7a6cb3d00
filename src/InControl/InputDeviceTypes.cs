/*
 * Device category and controller family enums; each one starts at Unknown, which is zero and so is
 * the value of any field left unset.
 */
namespace InControl
{
    public enum InputDeviceClass
    {
        Unknown,
        Keyboard,
        Mouse,
        Controller,
        Remote,
        FlightStick
    }

    public enum InputDeviceStyle
    {
        Unknown,
        Xbox360,
        XboxOne,
        PlayStation2,
        PlayStation3,
        PlayStation4,
        PlayStationVita,
        PlayStationMove,
        Ouya,
        Steam,
        AppleMFi,
        AmazonFireTV,
        NVIDIAShield,
        NintendoNES,
        NintendoSNES,
        Nintendo64,
        NintendoGameCube,
        NintendoWii,
        NintendoWiiU,
        NintendoSwitch,
        Vive,
        Oculus
    }
}
