/*
 * Movement modes. Max is six, the number of modes declared before it.
 */
namespace Cyrivan.ActorNs
{
    public enum MoveMode
    {
        Walk,
        Run,
        FastRun,
        Clamp,
        Custom,
        Stay,
        Max
    }
}
