/*
 * Two-way mode used by IRevertable; Revert is zero, so an uninitialized field means Revert.
 */
namespace CinemaDirector
{
    public enum RevertMode
    {
        Revert,
        Finalize
    }
}
