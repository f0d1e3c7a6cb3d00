/*
 * Fixed values for the research institute feature: save version markers, an NPC and a mission id,
 * scene and preview model names, numeric bases for dialogue text, and the settings for the reward
 * exchange and the instant repair item.
 */
using UnityEngine;
namespace Cyrivan.NotebookSystem
{
    public class BlueprintResearchConstants
    {
        public const int Version000 = 17081000;
        public const int Version_FinishItem = 201801160;
        /// <summary>
        /// CurVersion matches Version_FinishItem, so data stamped with that marker compares equal
        /// to the current version, while Version000 is the smaller, older marker.
        /// </summary>
        public const int CurVersion = 201801160;

        public const int ResearchNpc = 4000094;
        public const int OpenMission = 1100329;
        public const string InstituteScene = "science";
        public const string PreviewModel = "research";
        public const int StartContentBase = 88;
        public const int StartChoiceBase = 89;
        public const int StartResearchBase = 99;
        public const int StartNotEnoughBase = 98;
        public const int PrepareContentBase = 91;
        public const int ImproveItemContentBase = 92;
        public const int ImproveItemSeg = 498;
        public const int ThanksContentBase = 90;
        public const int NearlyFinishTalkBase = 100;
        public const int AllFinishTalkBase = 103;

        public const int AllFinishExchangeCdCount = 10;    //科研所奖励兑换前置时间，天为单位

        public const int AllFinishFirstStartTalkBase = 1507;
        public const int AllFinishStartTalkBase = 1508;
        public const int AllFinishExchangeItemId = 2060003;    //科研所奖励兑换物品
        public const int AllFinishExchangeItemCount = 1;    //科研所奖励兑换物品数量

        public const int BrokenCd_ItemId = 2060001;    //瞬间修复消耗物品
    }
}
