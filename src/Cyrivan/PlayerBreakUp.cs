namespace Cyrivan
{
    /// <summary>
    /// A break-up with an NPC: while it lasts (game seconds from startTime) the player can neither
    /// confess to nor date that NPC.
    /// </summary>
    public class PlayerBreakUp
    {
        public int npcId;
        public double startTime;
        public double durationTime;

        public PlayerBreakUp(int npcId, double startTime, double durationTime)
        {
            this.npcId = npcId;
            this.startTime = startTime;
            this.durationTime = durationTime;
        }
    }
}
