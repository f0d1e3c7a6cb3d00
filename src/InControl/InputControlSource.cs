/*
 * Control source contract that reads a float value or a boolean state from a device, plus the
 * named value ranges an input can span.
 */
namespace InControl
{
    public interface InputControlSource
    {
        float GetValue(InputDevice inputDevice);
        bool GetState(InputDevice inputDevice);
    }

    public enum InputRangeType
    {
        None,
        MinusOneToOne,
        OneToMinusOne,
        ZeroToOne,
        ZeroToMinusOne,
        OneToZero,
        MinusOneToZero,
        ZeroToNegativeInfinity,
        ZeroToPositiveInfinity,
        Everything
    }
}
