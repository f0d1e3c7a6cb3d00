/*
 * Holds only fixed values for scene items: version stamps, text and sound ids, check distances,
 * item ids, resource paths, bus stop positions with their paired Up and Down cutscene names, order
 * board UI paths and order count limits. There are no methods and no mutable state. UnityEngine is
 * imported only for the Vector3 positions. Const values are copied into the code that uses them at
 * compile time, so changing one means rebuilding every caller. The static readonly vectors are
 * read at run time instead.
 */
using UnityEngine;

namespace RensaTia
{
    /// <summary>
    /// An ordinary class whose only members are constants and static readonly fields, so an
    /// instance carries no data.
    /// </summary>
    public class SceneItemConstants
    {
        // Version
        public const int Version_000 = 2017051500;
        public const int Version_HoverInfo = 2018010800;
        public const int Version_AddCheckError = 2018012500;
        /// <summary>
        /// Holds the same value as Version_AddCheckError, the largest of the three stamps above,
        /// which are listed in ascending order.
        /// </summary>
        public const int CurVersion = 2018012500;
        // Translate
        public const int Not_Enough_Material_Trans = 100159;
        public const int LeaveBaseId = 521;
        // 修复破损设备完成音效ID
        public const int BrokenStuff_RepairFinishSoundId = 52083;
        // 设施生成检查边长/2
        public const int Creation_Check_Distance = 3;
        // 海图放置成功提示Id
        public const int Creation_Operation_Set_Trans = 100278;
        // 海图替换成功提示Id
        public const int Creation_Operation_Replace_Trans = 100296;
        // 海图取回成功提示Id
        public const int Creation_Operation_GetBack_Trans = 100279;
        // 海图售出成功提示Id
        public const int Creation_Operation_Show_Trans = 100449;
        /// <summary>
        /// These seven positions match the seven BusStopCG name pairs below by location name. The
        /// fields are readonly and Vector3 is a struct, so assigning a component such as GatePos.x
        /// is a compile error.
        /// </summary>
        public static readonly Vector3 GatePos = new Vector3(13.79f, 53.47f, -110.03f);
        public static readonly Vector3 SawmillPos = new Vector3(-189.36f, 78.23f, -9.34f);
        public static readonly Vector3 PortPos = new Vector3(-176.2f, 27.98f, -494.77f);
        public static readonly Vector3 BridgePos = new Vector3(150.02f, 27.01f, -297.69f);
        public static readonly Vector3 VoxelPos = new Vector3(193.47f, 64.39277f, -18.82f);
        public static readonly Vector3 TrialDungeonPos = new Vector3(387.82f, 56.046f, 201.48f);
        public static readonly Vector3 WaterfallPos = new Vector3(587.21f, 79.575f, -116.81f);
        // 制作错误提示Id
        public const int Creation_Pickup_Tip_Trans = 100284;
        // 发布错误提示Id
        public const int Creation_Publish_Tip_Trans = 100283;
        // 发布提示文本Id
        public const int Creation_Publish_Operation_SegId = 365;
        // 预览海图文本Id
        public const int Creation_ResearchPreview_Id = 100;
        // 制作台检查半径
        public const int CreationBoard_Check_Distance = 3;
        // 制作台检查制作台周围海图提示Id
        public const int CreationBoard_CheckBoard_Trans = 100287;
        // 制作台没放置海图提示Id
        public const int CreationBoard_PutBluePrint_Trans = 100431;
        public const int CreationBoard_CheckPrint_Trans = 100302;
        // 锻造材料界面图标
        public const int Creation_PartMaterial_ShowTemplate_Trans = 210000;
        // 设备修理音效
        public const int BrokenStuff_RepairSoundId = 17;
        // 海图台收回海图音效
        public const int Creation_SetGetSoundId = 17;
        /// <summary>
        /// Has the same value as BrokenStuff_RepairFinishSoundId, so finishing a placement and
        /// finishing a repair share one sound id.
        /// </summary>
        public const int Creation_SetFinishSoundId = 52083;
        // 制作台放置海图音效
        public const int CreationBoard_PutBlueprint_SoundId = 17;
        //传送台收回文本翻译
        public const int TransferTarget_GetBack_Trans = 100279;
        /// <summary>
        /// Has the same item id as BusStop_ItemId below, so both refer to one item.
        /// </summary>
        public const int TransferTarget_RelatedItemId = 2050001;
        public const string TransferTarget_PrefabPath = "Mission/SceneItem_TransferTarget";
        // 公交车站
        public const int BusStop_ItemId = 2050001;
        public const string BusStop_modelPath = "Mission/Transfer_Busstop";
        //路灯
        public const int Streetlamp_ItemId = 3000049;
        public const string Streetlamp_modelPath = "Mission/Mission_Streetlight";

        public const string CreateSceneItemAnimation = "Fix";
        public const float CreateSceneItemAnimationDelayTime = 1.45f;
        public const int NoOtherBusStop_Trans = 100583;
        public const int BusStopTooLate_Trans = 91200045;

        /// <summary>
        /// Each location has a Down and an Up name built from the same location part of the string.
        /// Adding a stop means adding both names and a matching position above.
        /// </summary>
        public const string BusStopCG_Gate_Down     = "DD_Cmk_Down_CG001";
        public const string BusStopCG_Gate_Up       = "DD_Cmk_Up_CG001";
        public const string BusStopCG_Sawmill_Down  = "DD_Fmcmk_Down_CG001";
        public const string BusStopCG_Sawmill_Up    = "DD_Fmcmk_Up_CG001";
        public const string BusStopCG_Port_Down     = "DD_Gk_Down_CG001";
        public const string BusStopCG_Port_Up       = "DD_Gk_Up_CG001";
        public const string BusStopCG_Bridge_Down   = "DD_Qpb_Down_CG001";
        public const string BusStopCG_Bridge_Up     = "DD_Qpb_Up_CG001";
        public const string BusStopCG_Voxel_Down    = "DD_Fxmk_Down_CG001";
        public const string BusStopCG_Voxel_Up      = "DD_Fxmk_Up_CG001";
        public const string BusStopCG_TrialDungeon_Down = "DD_Tdg_Down_CG001";
        public const string BusStopCG_TrialDungeon_Up   = "DD_Tdg_Up_CG001";
        public const string BusStopCG_Waterfall_Down = "DD_SJJ_Down_CG001";
        public const string BusStopCG_Waterfall_Up   = "DD_SJJ_Up_CG001";

        /// <summary>
        /// This is larger than the distance of 3 used for the creation and board checks.
        /// </summary>
        public const int CheckBusStopDistance = 5;

        /// <summary>
        /// Like the prefab and UI paths around it, this path begins with "Mission/".
        /// </summary>
        public const string SceneItemRootPath = "Mission/SceneItemRoot";

        // 租界界面 名字
        public const string OrderLevelPath = "Mission/boardPaper/paperLevelShow";
        // 租界界面 地区
        public const string OrderDeliverPath = "Mission/boardPaper/paperDeliver";
        // 租界界面 任务标题
        public const string OrderTitleTextPath = "Mission/boardPaper/paperTitleText";
        // 租界界面 任务内容
        public const string OrderContentTextPath = "Mission/boardPaper/paperContentText";
        // 租界界面 倒计时
        public const string OrderTimeLimitTextPath = "Mission/boardPaper/paperTimeLimitText";
        public const int OrderTimeLimitTextTempTrans = 100594;
        // 租界界面 奖励
        public const string OrderRewardTextPath = "Mission/boardPaper/paperRewardText";
        // 租界界面 物品列表
        public const string OrderRewardPath = "Mission/boardPaper/paperRewardList";
        // 租界界面 物品项
        public const string OrderRewardItemPath = "Mission/boardPaper/paperRewardItem";
        // Translate
        public const int Reward_Trans = 100097;

        /// <summary>
        /// Each of the three NPC order limits is 1.
        /// </summary>
        public const int NpcGetOrderMaxCount = 1;
        public const int NpcGetTricycleOrderMaxCount = 1;
        public const int NpcGetStreetlampOrderMaxCount = 1;

        /// <summary>
        /// This is 1 for tricycle orders, while the streetlamp count on the next line is 0, so the
        /// two order types use different values here.
        /// </summary>
        public const int TricycleOrderLeftForPlayerCount = 1;
        public const int StreetlampOrderLeftForPlayerCount = 0;
    }
}
