namespace Cyrivan.ActorNs
{
    /// <summary>
    /// Bit flags for actor kinds, so values can combine; for example, Player | Npc is 3.
    /// </summary>
    public enum EActorType
    {
        None = 0x0,
        Player = 1 << 0,
        Npc = 1 << 1,
        Monster = 1 << 2
    }
}
