/*
 * Whether a sound plays flat in 2D or positioned in 3D.
 */
namespace Cyrivan.AudioNs
{
    public enum AudioPlayType
    {
        Audio2D,
        Audio3D
    }
}
