/*
 * Event lifecycle stages, using the same five names as ERoundState.
 */
namespace Cyrivan.Festival.SnowBallFight
{
    public enum EState
    {
        None,
        Preparing,
        Running,
        Ending,
        Finish
    }
}
