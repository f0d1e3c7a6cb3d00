/*
 * Three outcomes an action can report: still running, succeeded, or failed.
 */
namespace Cyrivan.ACT
{
    public enum ACTResult
    {
        Running,
        Success,
        Failure
    }
}
