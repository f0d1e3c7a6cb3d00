/*
 * A goal's outcome, which is running, success or failure, and the two goal types.
 */
namespace Cyrivan.GoalAction
{
    public enum GoalState
    {
        Running,
        Success,
        Failure,
    }

    public enum GoalType
    {
        Order,
        usable,
    }
}
