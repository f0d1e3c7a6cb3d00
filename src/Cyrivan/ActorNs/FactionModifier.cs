using System.Collections.Generic;
using Cyrivan.FactionNs;

namespace Cyrivan.ActorNs
{
    /// <summary>
    /// Changes of side that last a while: actors with a tag take a faction while it is added for
    /// that tag (the first added wins), and faction rules put in force.
    /// </summary>
    public static class FactionModifier
    {
        private class TagFaction
        {
            public string tag;
            public int faction;
        }

        private static List<TagFaction> tagFactions = new List<TagFaction>();

        public static void AddModifierByTag(string tag, int faction)
        {
            tagFactions.Add(new TagFaction { tag = tag, faction = faction });
        }

        /// <summary>
        /// Takes back one earlier AddModifierByTag of the same tag and faction.
        /// </summary>
        public static void RemoveModifierByTag(string tag, int faction)
        {
            int index = tagFactions.FindIndex(t => t.tag == tag && t.faction == faction);
            if (index >= 0)
            {
                tagFactions.RemoveAt(index);
            }
        }

        public static bool TryGetFactionByTag(Actor actor, out int faction)
        {
            TagFaction found = tagFactions.Find(t => actor.ContainTag(t.tag));
            faction = found != null ? found.faction : 0;
            return found != null;
        }

        public static void AddModifierRule(int ruleId)
        {
            Singleton<FactionMgr>.Instance.AddRule(ruleId);
        }
    }
}
