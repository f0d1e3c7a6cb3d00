/*
 * Formatting, axis-lock and colour-channel options; ForwardLockAxisEnum uses bits 2, 4 and 8 and
 * leaves bit 1 unused.
 */
namespace Fenbemex.ExMethod.Common
{
    public enum FEnum
    {
        Time,
        HideZero,
        Char26,
        Zero3,
        Roman,
    }

    public enum ForwardLockAxisEnum
    {
        None = 0,
        X = 2,
        Y = 4,
        Z = 8,
    }

    public enum ColSetEnum
    {
        R, G, B, A
    }
}
