using System.Collections.Generic;
using System.IO;
using Cyrivan.ArchiveNs;
using Cyrivan.TipsNs;

namespace Cyrivan.GuildRanking
{
    /// <summary>
    /// The workshops' guild ranking: the player's workshop gains reputation from orders and
    /// loses it on failed ones; its level follows the reputation (GuildRanking_Level: from which
    /// reputation a level starts and how many orders it may take a day) and its ranking is its
    /// place among the rival workshops (GuildRanking_Workshop) by reputation.
    /// </summary>
    public class GuildRankingManager : ArchivableModule<GuildRankingManager>
    {
        private class LevelData
        {
            [DbReader.DbField("level", ',')]
            public int level;
            [DbReader.DbField("reputation", ',')]
            public int reputation;
            [DbReader.DbField("order_count", ',')]
            public int orderCount;
        }

        private class WorkshopData
        {
            [DbReader.DbField("reputation", ',')]
            public int reputation;
        }

        private List<LevelData> levels;
        private List<WorkshopData> competitors;
        private int playerReputation;

        protected override void OnLoad()
        {
            base.OnLoad();
            levels = DbReader.Read<LevelData>(LocalDb.cur.ReadFullTable("GuildRanking_Level"));
            levels.Sort((a, b) => a.reputation.CompareTo(b.reputation));
            competitors = DbReader.Read<WorkshopData>(LocalDb.cur.ReadFullTable("GuildRanking_Workshop"));
        }

        /// <summary>
        /// Reputation never goes below 0. With showTip the change is told as a tip (Text 900011
        /// holds {0} for it).
        /// </summary>
        public void AddPlayerReputation(int value, bool showTip)
        {
            playerReputation = System.Math.Max(0, playerReputation + value);
            if (showTip && value != 0)
            {
                Singleton<TipsMgr>.Instance.Send(string.Format(TextMgr.GetStr(900011), value > 0 ? "+" + value : value.ToString()), TipsType.Simple);
            }
        }

        public int GetPlayerWorkshopRepLevel()
        {
            return CurLevel.level;
        }

        public int GetPlayerReceiveOrderCount()
        {
            return CurLevel.orderCount;
        }

        /// <summary>
        /// 1 for the first place; a rival with the same reputation stays behind the player.
        /// </summary>
        public int GetPlayerRanking()
        {
            return 1 + competitors.FindAll(c => c.reputation > playerReputation).Count;
        }

        private LevelData CurLevel
        {
            get
            {
                return levels.FindLast(l => l.reputation <= playerReputation);
            }
        }

        protected override void Serialize(BinaryWriter w)
        {
            w.Write(playerReputation);
        }

        protected override void Deserialize(BinaryReader r)
        {
            playerReputation = r.ReadInt32();
        }
    }
}
