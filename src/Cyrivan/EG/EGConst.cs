namespace Cyrivan.EG
{
    /// <summary>
    /// The dates' tip texts (one picked at random; {0} the villager's name, {1} the kind of
    /// meeting) and their numbers.
    /// </summary>
    public static class EGConst
    {
        public static readonly int[] Tip_Start = { 300100 };
        public static readonly int[] Tip_Giveup_Happy = { 300101 };
        public static readonly int[] Tip_Giveup_UnHappy = { 300102 };
        public static readonly int[] Tip_MissedContract = { 300103 };
        public static readonly int[] Tip_ActionValue_Happy = { 300104 };
        public static readonly int[] Tip_ActionValue_UnHappy = { 300105 };
        public static readonly int[] Tip_MoodValue = { 300106 };
        public static readonly int[] Tip_Interrupt = { 300107 };
        public static readonly int[] Tip_Jealous = { 300108 };
        public static readonly int[] Tip_TimeOut_Happy = { 300109 };
        public static readonly int[] Tip_TimeOut_UnHappy = { 300110 };
        public static readonly int[] Tip_BreakUp = { 300111 };
        public static readonly int[] Tip_Festival = { 300112 };

        /// <summary>
        /// The kind of meeting: a date, or going out to play.
        /// </summary>
        public const int TipType_Date = 300113;
        public const int TipType_Play = 300114;

        /// <summary>
        /// The mood a finished event gives at its villager's full liking (rate 1).
        /// </summary>
        public const int EventMood = 20;
    }
}
