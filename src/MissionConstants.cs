/*
 * Holds fixed values shared by the mission code: numeric version stamps, starting order levels, a
 * distance, numeric ids for messages and tips, a default paper model path and the ids of specific
 * missions. The class holds only constants, so each value is compiled into the code that uses it.
 */
using UnityEngine;

public class MissionConstants
{
    public const int Version000 = 17030900;
    public const int Version001 = 17050500;
    public const int Version002 = 17080900;
    /// <summary>
    /// Stamps from here on have nine digits, so they still compare larger than the eight-digit ones
    /// above; for example, 201801040 &gt; 17080900.
    /// </summary>
    public const int VersionOrderMissionSeed = 201801040;
    public const int Version_MissionDescription = 201801200;
    public const int Version_MissionDescription2 = 201801201;
    public const int Version_HistoryRecordInsert = 201801290;
    /// <summary>
    /// This equals the newest stamp, Version_HistoryRecordInsert. A new stamp has to compare larger
    /// to keep the order.
    /// </summary>
    public const int CurVersion = 201801290;

    public const int CommercialOrderStartLevel = 1;
    public const int TownOrderStartLevel = 1;

    public const int StartRunDist = 2000000;

    public const int IncreaseCommercialOrderLevelCount = 10;    //增加1级需求的任务数目。

    public const int FollowNpc_Bubble_Talk_00 = 100264;
    public const int FollowNpc_Stop_Talk_00 = 100263;

    public const int Need_Regist_Workshop = 100540;
    public const int Cannot_Take_More_Order = 100270;
    public const int Cannot_Take_Order_Because_Taken_One_Today = 100271;

    public const int GuideTips_Move = 100265;
    public const int GuideTips_Rush = 100267;
    public const int GuideTips_Jump = 100266;

    public const int FollowNpcMessageId = 0;
    public const int LimetedPlayerAreaMessageId = 1;


    public const int NearlyClose_tips = 100563;

    /// <summary>
    /// All three failure tips hold 100565. Changing one constant does not change the others.
    /// </summary>
    public const int FailedMission_tips = 100565;
    public const int OverdueFailedMission_tips = 100565;
    public const int GiveUpFailedMission_tips = 100565;

    public const string Mission_PaperModel_Default = "Mission/boardPaper/BoardPaper_municipal";

    // tricycle
    public const int SpecialOrder_Tricycle_CannotTake_Trans = 100593;
    // streetlamp
    public const int SpecialOrder_StreetLamp_CannotTake_Trans = 100593;
    // bridge
    public const int SpecialOrder_BigBridgeCreate_CannotTake_Trans = 100593;

    public const int MissionId_SpecialOrder_Tricycle = 1100302;
    public const int MissionId_SpecialOrder_Streetlamp = 1100400;
    public const int MissionId_SpecialOrder_BigBridgeCreate0 = 1100411; // 第一座桥
    public const int MissionId_SpecialOrder_BigBridgeCreate1 = 1100417; // 第二座桥
    public const int MissionId_SpecialOrder_BigBridgeCreate2 = 1100419; // 第三座桥

    public const int MissionId_EmilyChick = 1200206;
    public const int MissionId_EmilyChick_Repeat = 1200208;

    public const int MissionId_OpenSawmill = 1100348;
}
