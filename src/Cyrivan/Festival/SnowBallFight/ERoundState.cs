/*
 * Round lifecycle, from None through Preparing, Running and Ending to Finish.
 */
namespace Cyrivan.Festival.SnowBallFight
{
    public enum ERoundState
    {
        None,
        Preparing,
        Running,
        Ending,
        Finish
    }
}
