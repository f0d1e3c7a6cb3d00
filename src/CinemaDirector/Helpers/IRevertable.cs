/*
 * Internal contract for items that snapshot their state as RevertInfo entries, with separate
 * revert modes for the editor and for runtime.
 */
namespace CinemaDirector.Helpers
{
    internal interface IRevertable
    {

        RevertMode EditorRevertMode { get; set; }
        RevertMode RuntimeRevertMode { get; set; }

        RevertInfo[] CacheState();
    }
}
