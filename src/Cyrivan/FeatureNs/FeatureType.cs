/*
 * Kinds of stat or multiplier a feature can change, covering combat stats, consumption, drops,
 * prices, favor and rewards. ValueShowType chooses integer, decimal or percent display.
 */
namespace Cyrivan.FeatureNs
{
    public enum FeatureType
    {
        VpMax,
        CpMax,
        HpMax,
        Attack,
        Defence,
        Critical,
        AntiCritical,
        RollVpConsume,
        FastRunVpConsume,
        VpRecover,
        ExpGain,
        TalkFavor,
        GiftFavor,
        CutTreeDmg,
        BeAttackDmg,
        QuarryStoneDmg,
        BuyPrice,
        SellPrice,
        PkFavor,
        BirthDayRatio, //生日特征倍率
        ExpressSucceedRatio, //表情触发成功率倍率

        /// <summary>
        /// Values are implicit, so inserting a member shifts every later value, including Max.
        /// </summary>
        CutTreeCpConsume,
        QuarryStoneCpConsume,
        AttackCpConsume,
        MonsterDrop,
        CutTreeDrop ,
        QuarryStoneDrop,
        
        CutTreeExtraDrop,
        QuarryStoneExtraDrop,
        PkSucceedDrop,

        FishingWire,
        EatFood,
        EatBuffTime,
        DatingInitForce,
        DatingMood,
        PkAttr,
        PlayWithNpcByCompanion,  //和Npc陪玩的时候对Npc的影响
        OrderRewardMoney,   //赏金单获取的金钱
        OrderRewardReputation,  //赏金单获取的声望
        UpgradeBuildingMoney,
        UpgradeBuildingMaterial,
        StorePrice,

        GomokuReward,  //五子棋奖励
        MenuPrice,     //菜单价格
        WeeklyMail,    //周末邮件
        ProductPrice,  //产品定价
        
        /// <summary>
        /// Max comes after every real kind, so its value, 46, equals the number of kinds.
        /// </summary>
        Max
    }

    public enum ValueShowType
    {
        Int,
        Float,
        Percent,
        Max
    }
}
