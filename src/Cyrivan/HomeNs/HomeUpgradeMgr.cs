using System.Collections.Generic;
using Cyrivan.ModuleNs;

namespace Cyrivan.HomeNs
{
    /// <summary>
    /// What each level of the player's house has (Home_Upgrade): the point in the house where the
    /// player wakes up and the one a spouse living there goes back to. A level without a row has
    /// no such points (null).
    /// </summary>
    public class HomeUpgradeMgr : Module<HomeUpgradeMgr>
    {
        class LevelData
        {
            [DbReader.DbField("Level", ',')]
            public int level;
            [DbReader.DbField("WakeUp_Point", ',')]
            public string wakeUpPoint;
            [DbReader.DbField("Npc_Point", ',')]
            public string npcPoint;
        }

        List<LevelData> levels;

        protected override void OnLoad()
        {
            base.OnLoad();
            levels = DbReader.Read<LevelData>(LocalDb.cur.ReadFullTable("Home_Upgrade"));
        }

        public string GetPlayerWakeUpPoint(int homeLevel)
        {
            LevelData data = levels.Find(l => l.level == homeLevel);
            return data != null ? data.wakeUpPoint : null;
        }

        public string GetNpcReturnHomePoint(int homeLevel)
        {
            LevelData data = levels.Find(l => l.level == homeLevel);
            return data != null ? data.npcPoint : null;
        }
    }
}
