/*
 * Buff kinds, and the kinds of change a fish can report.
 */
using Cyrivan;

namespace Cyrivan.FarmNs
{
    public enum BuffType
    {
        None,
        Temperature_Plus
    }

    public enum FishChangeType
    {
        Add,
        Remove,
        Hunger,
        Dead,
        Health
    }

}
