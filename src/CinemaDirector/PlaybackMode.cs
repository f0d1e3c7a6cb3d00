/*
 * Where playback is allowed; RuntimeAndEdit is a member of its own, not a bitwise union of Runtime
 * and EditMode.
 */
namespace CinemaDirector
{
    public enum PlaybackMode
    {
        Disabled,
        Runtime,
        EditMode,
        RuntimeAndEdit
    }
}
