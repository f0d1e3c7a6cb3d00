/*
 * Favor relationship levels, relationship categories, gift reaction levels, NPC gift schedules,
 * and the result of giving a gift.
 */
namespace Cyrivan.FavorSystemNs
{
    /// <summary>
    /// 好感等级.
    /// </summary>
    public enum FavorRelationshipId
    {
        /// <summary>
        /// None is -1 and the levels run from 1 to 16, so no member has the value 0.
        /// </summary>
        None = -1,
        Hostile = 1, //永久敌对
        Apathy = 2, //冷淡
        Stranger = 3, //陌生
        Companion = 4,//同事
        Friend = 5,//友好
        GoodFriend = 6,//好友
        /// <summary>
        /// DearFriend is an alias of GoodFriend: both have value 6 and compare equal.
        /// </summary>
        DearFriend = GoodFriend,
        IntimateFriend = 7, //密友
        Confidant = 8,//知己
        SoulMate = 9,//灵犀
        PrimaryLover = 10,//初恋
        NormalLover = 11,//普通情侣
        DeepLover = 12,//热恋
        UltimateLover = 13,//热恋完美
        NormalCouple = 14, //夫妻
        UltimateCouple = 15, //完美夫妻
        BadCouple = 16, //怨偶
    }

    public enum FavorRelationshipType
    {
        Friend = 1,
        Lover = 2,
        Couple = 3,
    }

    /// <summary>
    /// 选择礼物反应
    /// </summary>
    public enum FeeLevelEnum
    {
        /// <summary>
        /// The explicit values do not follow liking: DisLike is 5, above Like at 4, so numeric
        /// comparisons do not rank preference.
        /// </summary>
        None = 0,
        Refuse = 1,
        Hate = 2,
        Neutral = 3,
        Like = 4,
        DisLike = 5,
        Excellent = 6,
    }

    public enum GiveGiftNpcTypeEnum
    {
        EverDayNPC = 1,
        WeekNPC = 2,
        MonthNPC = 3,
        Max = 4,
    }

    /// <summary>
    /// Bundles the reply text, the favor change and the reaction level from one gift.
    /// </summary>
    public struct GiveGiftResult
    {
        public string ReplyText;
        public int FavorValue;
        public FeeLevelEnum FeeLevel;
    }
}
