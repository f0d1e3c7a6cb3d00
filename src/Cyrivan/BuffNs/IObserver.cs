/*
 * Buff observers are told when a buff is added or removed. Subjects accept timed attribute
 * changes.
 */
namespace Cyrivan.BuffNs
{
    public interface IObserver
    {
        void BuffAdded(BuffItem bi);
        void BuffRemoved(BuffItem bi);
    }

    public interface ISubject
    {
        void AddAttr(Cyrivan.ActorNs.Actor.EType type, AxPlusB value, float time);
    }
}
