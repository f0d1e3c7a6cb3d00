using System.Collections.Generic;

namespace Cyrivan.FactionNs
{
    /// <summary>
    /// Which faction may attack which. The Faction table lists, for each faction, the factions it
    /// attacks; a rule of the Faction_Rule table, once added, decides for its pair instead (the
    /// last one added first).
    /// </summary>
    public class FactionMgr : Singleton<FactionMgr>, ISingleton
    {
        private class FactionRow
        {
            [DbReader.DbField("ID", ',')]
            public int id;
            [DbReader.DbField("Attack", ',')]
            public int[] attack;
        }

        private class RuleRow
        {
            [DbReader.DbField("ID", ',')]
            public int id;
            [DbReader.DbField("Faction", ',')]
            public int faction;
            [DbReader.DbField("Target", ',')]
            public int target;
            [DbReader.DbField("Attack", ',')]
            public int attack;
        }

        private List<FactionRow> factions;
        private List<RuleRow> ruleRows;
        private List<RuleRow> rules = new List<RuleRow>();

        void ISingleton.Init()
        {
            factions = DbReader.Read<FactionRow>(LocalDb.cur.ReadFullTable("Faction"), 16);
            ruleRows = DbReader.Read<RuleRow>(LocalDb.cur.ReadFullTable("Faction_Rule"), 16);
        }

        public bool Attack(int faction, int target)
        {
            RuleRow rule = rules.FindLast(r => r.faction == faction && r.target == target);
            if (rule != null)
            {
                return rule.attack != 0;
            }
            FactionRow row = factions.Find(f => f.id == faction);
            return row != null && System.Array.IndexOf(row.attack, target) >= 0;
        }

        /// <summary>
        /// Puts a Faction_Rule row in force; an unknown id does nothing.
        /// </summary>
        public void AddRule(int ruleId)
        {
            RuleRow rule = ruleRows.Find(r => r.id == ruleId);
            if (rule != null)
            {
                rules.Add(rule);
            }
        }
    }
}
