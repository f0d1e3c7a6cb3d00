/*
 * Applies the outcome of a mission gift step. SetGiftItem stores the item id in a static field. A
 * later call to Do(0) reads that item's tags, switches off FavorManager's own gift result, changes
 * likability by the best-ranked tag it finds, and queues a two-line conversation with a fixed NPC
 * for a fixed mission. The single instance is created through Instance, and TempRuleBase.GetRule
 * hands it out for TempRuleType.GiftResult.
 */
using System.Linq;
using Cyrivan.ItemSystem;
using Cyrivan.ModuleNs;

namespace Cyrivan.Missions
{

    //送礼任务结果调整
    public class TempGiftResult : TempRuleBase
    {
        /// <summary>
        /// Tags are tested from best (205) down to bad (200), and only the first match counts. Each
        /// tag pairs a likability change with a dialog unit id.
        /// </summary>
        private const int TagBest = 205;
        private const int TagBestReward = 15;
        private const string TagBestTalk = "72";

        private const int TagVeryGood = 204;
        private const int TagVeryGoodReward = 10;
        private const string TagVeryGoodTalk = "71";

        private const int TagGood = 203;
        private const int TagGoodReward = 5;
        private const string TagGoodTalk = "70";

        private const int TagOk = 202;
        private const int TagOkReward = 2;
        private const string TagOkTalk = "69";

        private const int TagNormal = 201;
        private const int TagNormalReward = 0;
        private const string TagNormalTalk = "68";

        private const int TagBad = 200;
        private const int TagBadReward = -1;
        private const string TagBadTalk = "67";

        /// <summary>
        /// This unit id is always appended after the tag's talk id, so the conversation ends with
        /// it whichever tag matched.
        /// </summary>
        private const string DawnEndTalk = "1003";
        private const int TalkNpc = 4000008;
        private const int DawnCId = 0;
        private const int DawnMissionId = 1100297;

        /// <summary>
        /// The field is static and defaults to 0 until SetGiftItem runs, so Do looks up whichever
        /// id was stored last.
        /// </summary>
        private static int giftItemId;

        private static TempGiftResult mInstance = null;

        /// <summary>
        /// The instance is created lazily on first access, with no locking.
        /// </summary>
        public static TempGiftResult Instance
        {
            get
            {
                if (mInstance == null)
                    mInstance = new TempGiftResult();
                return mInstance;
            }
        }

        public TempGiftResult()
        {
            ruleType = TempRuleType.GiftResult;
        }

        /// <summary>
        /// Only a param equal to DawnCId (0) does anything. If the stored item has no base data,
        /// nothing changes and the system rule keeps its current state.
        /// </summary>
        public override void Do( int param )
        {
            if (param == DawnCId)
            {
                ItemBaseConfData data = Module<ItemDataMgr>.Self.GetItemBaseData(giftItemId);
                if (data != null)
                {
                    // This sets FavorManager.EnableGiveGiftResult to false before applying this
                    // rule's own result. Nothing in this method turns it back on.
                    EnableSystemRule(false);
                    int[] tags = data.tags;
                    Cyrivan.ActorNs.Actor npc = RensaTia.StoryHelper.GetActor(TalkNpc, string.Empty);

                    // If no tag matches, likability is left unchanged and the normal talk is used.
                    // Example: tags {203, 200} match 203 first, which gives +5 and talk "70".
                    string talk = TagNormalTalk;
                    if (tags.Contains(TagBest))
                    {
                        RensaTia.StoryHelper.AddNpcLikability(-1, TagBestReward);
                        talk = TagBestTalk;
                    }
                    else if (tags.Contains(TagVeryGood))
                    {
                        RensaTia.StoryHelper.AddNpcLikability(-1, TagVeryGoodReward);
                        talk = TagVeryGoodTalk;
                    }
                    else if (tags.Contains(TagGood))
                    {
                        RensaTia.StoryHelper.AddNpcLikability(-1, TagGoodReward);
                        talk = TagGoodTalk;
                    }
                    else if (tags.Contains(TagOk))
                    {
                        RensaTia.StoryHelper.AddNpcLikability(-1, TagOkReward);
                        talk = TagOkTalk;
                    }
                    else if (tags.Contains(TagNormal))
                    {
                        RensaTia.StoryHelper.AddNpcLikability(-1, TagNormalReward);
                        talk = TagNormalTalk;
                    }
                    else if (tags.Contains(TagBad))
                    {
                        RensaTia.StoryHelper.AddNpcLikability(-1, TagBadReward);
                        talk = TagBadTalk;
                    }

                    // The unit string is "talkId,1003"; for the best tag that is "72,1003".
                    Cyrivan.Conversations.DialogOne dialog = Cyrivan.Conversations.DialogUnit.GetDialogOneFromUnitStr(talk + "," + DawnEndTalk, null);
                    // The dialog is cached for the NPC looked up above and tagged with DawnCId and
                    // DawnMissionId.
                    Module<Cyrivan.Conversations.ConversationManager>.Self.AddConversationToCache(dialog, npc, true, DawnCId, DawnMissionId, true);
                }
            }

        }

        /// <summary>
        /// Passing true restores FavorManager's own gift-result handling.
        /// </summary>
        public override void EnableSystemRule(bool enable)
        {
            Module<Cyrivan.FavorSystemNs.FavorManager>.Self.EnableGiveGiftResult = enable;
        }

        public static void SetGiftItem( int itemId )
        {
            giftItemId = itemId;
        }
    }

}
