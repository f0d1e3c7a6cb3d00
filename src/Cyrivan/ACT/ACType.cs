/*
 * Kinds of action an actor can perform. Each kind has its own enum value, numbered from zero in
 * declaration order.
 */
namespace Cyrivan.ACT
{
    public enum ACType
    {
        Idle,
        Move,
        Jump,
        Sit,
        Rotate,
        Leisure,
        Bubble,
        Dodge,
        Sleep,
        Attack,
        Dig,
        Water,
        Cutree,
        Stun,
        Transfer,
        Animation,
        Fish,
        Drilling,
        Jetpack,
        CastSkill,
        KnockDown,
        Hit,
        Repulse,
        ForceMove,
        Death,
        KickTree,
        Planting,
        Conversation,
        Interact,
        DigStone,
        Hold,
        Shoot,
        /// <summary>
        /// Max comes after every real kind, so its value, 32, equals the number of kinds and can
        /// size a per-kind array.
        /// </summary>
        Max,
    }
}
