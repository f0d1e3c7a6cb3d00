using System.Collections.Generic;
using Cyrivan.ItemSystem;

namespace Cyrivan.MiniGameNs
{
    /// <summary>
    /// The slot machine's tables: the outcomes it may force (SlotMachine_Data) and the rewards by
    /// reel result (GameRewards_SlotMachine), read once on first use.
    /// </summary>
    public static class MiniGameRewardMgr
    {
        /// <summary>
        /// A reward row: Result has one char per reel, a stop index or '?' for any; Reward_1..3
        /// are the items for stakes A, B and C, "id_count" pairs joined by ','.
        /// </summary>
        class SlotMachineReward
        {
            [DbReader.DbField("Type", ' ')]
            public int type;
            [DbReader.DbField("Result", ' ')]
            public string result;
            [DbReader.DbField("Reward_1", ' ')]
            public string reward1;
            [DbReader.DbField("Reward_2", ' ')]
            public string reward2;
            [DbReader.DbField("Reward_3", ' ')]
            public string reward3;

            public bool Match(string reels)
            {
                if (reels.Length != result.Length)
                {
                    return false;
                }
                for (int i = 0; i < reels.Length; i++)
                {
                    if (reels[i] == '?' || (result[i] != '?' && result[i] != reels[i]))
                    {
                        return false;
                    }
                }
                return true;
            }

            /// <summary>
            /// Stake 1..3; no stake (0) wins nothing.
            /// </summary>
            public List<ItemObject> Items(int stake)
            {
                List<ItemObject> items = new List<ItemObject>();
                string text = stake == 1 ? reward1 : stake == 2 ? reward2 : stake == 3 ? reward3 : string.Empty;
                foreach (IdCount idCount in IdCount.GetIdCountList(text))
                {
                    ItemObject item = ItemObject.CreateItem(idCount.id, idCount.count);
                    if (item != null)
                    {
                        items.Add(item);
                    }
                }
                return items;
            }
        }

        static List<SlotMachineData> machineDatas;
        static List<SlotMachineReward> rewards;

        static List<SlotMachineReward> Rewards
        {
            get
            {
                if (rewards == null)
                {
                    rewards = DbReader.Read<SlotMachineReward>(LocalDb.cur.ReadFullTable("GameRewards_SlotMachine"));
                }
                return rewards;
            }
        }

        public static List<SlotMachineData> GetMachineData()
        {
            if (machineDatas == null)
            {
                machineDatas = DbReader.Read<SlotMachineData>(LocalDb.cur.ReadFullTable("SlotMachine_Data"));
            }
            return machineDatas;
        }

        /// <summary>
        /// The items the reels' result wins at a stake: the first reward row it matches; a reel
        /// not stopped ('?') matches none.
        /// </summary>
        public static List<ItemObject> GetSlotMachineReward(string result, int stake)
        {
            SlotMachineReward row = Rewards.Find(r => r.Match(result));
            return row == null ? new List<ItemObject>() : row.Items(stake);
        }

        /// <summary>
        /// The items a reward type pays at a stake (the screen's prize table).
        /// </summary>
        public static List<ItemObject> GetSlotMachineReward(int type, int stake)
        {
            SlotMachineReward row = Rewards.Find(r => r.type == type);
            return row == null ? new List<ItemObject>() : row.Items(stake);
        }

        public static bool IsMatchRewardType(int type, string result)
        {
            SlotMachineReward row = Rewards.Find(r => r.Match(result));
            return row != null && row.type == type;
        }
    }
}
