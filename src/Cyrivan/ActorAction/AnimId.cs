/*
 * Identifiers for animation parameters such as Speed, VY and Direction, plus action and reaction
 * states. Values run from zero in declaration order.
 */
namespace Cyrivan.ActorAction
{
    public enum AnimId
    {
        Speed,
        VY,
        Direction,

        OnGround,
        Jump,

        Jetpack,

        Drilling,

        Sit,
        Sleep,

        Roll,
        
        Cuttree,

        DoorOpen,

        HI_0,
        Idle_0,

        Hit,
        Stun,
        KnockDown,
        KnockUp,

        Talk,
    }
}
