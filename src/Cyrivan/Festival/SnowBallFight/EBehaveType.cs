/*
 * Roles in a snowball fight: none, audience or player.
 */
namespace Cyrivan.Festival.SnowBallFight
{
    public enum EBehaveType
    {
        None,

        Audience,
        Player,
    }
}
