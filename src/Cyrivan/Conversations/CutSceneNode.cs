/*
 * Dialogue enums: the kinds of menu choice, whether a node is a sentence or a choice, and dialogue
 * ID categories.
 */
using Cyrivan;

namespace Cyrivan.Conversations
{
    public enum ChoiceType
    {
        Normal,
        StartTalk,
        MissionStart,
        MissionSubmit,
        Store,
        Leave,
        Engagement,
        GiveGift,
        PK, //决斗
        Gobang,	//五子棋
        SynthesisUpgrade,
        Research,
        EngagementStart,
        EngagementEnd,
        Play,
        PlayStart,
        PlayEnd,
        Confession,	//表白
        Marriage,	//结婚
        CaiQuan,    //猜拳
        SnowBallFight, //打雪仗节日互动事件
        BreakUp, // 分手
        Fetch, //代领礼物
        ResetAbility //重新分配天赋
    }
    public enum ConvBaseType
    {
        Sentence = 0,
        Choice = 1,
    }

    /// <summary>
    /// BaseId is set to -1, so the members after it count on from there: Translation 0, Segment 1,
    /// Talk 2, CustomizedSegBase 3, CustomizedSeg 4.
    /// </summary>
    public enum DialogIdType
    {
        BaseId = -1,				//基础ID：Free(-1), Specified(-2)
        Translation,					//占位大Type(ID是0),无具体XML
        Segment,							//段落(ID是1),----理疗等Npc的主对话,不同对话分支用编辑段落结尾Tag跳转

        Talk,								//特定对话如:店铺对话等
        CustomizedSegBase,		//自定义段落基础Type(-3)	由策划制定对话类和具体XML
        CustomizedSeg,				//自定义段落(ID >=4)					
    }
}
