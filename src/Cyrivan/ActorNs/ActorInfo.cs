namespace Cyrivan.ActorNs
{
    /// <summary>
    /// One row of the Actor table, an actor template: its name, the prefab it is made from, its
    /// head icon, its tags ("player", "npc", "monster" and others), its attribute row and level,
    /// the behaviour tree its AI runs, and the skills it casts.
    /// </summary>
    public class ActorInfo
    {
        [DbReader.DbField("ID", ',')]
        public int id;
        [DbReader.DbField("Name_ID", ',')]
        public int nameId;
        [DbReader.DbField("Prefab", ',')]
        public string prefab;
        [DbReader.DbField("Icon", ',')]
        public string icon;
        [DbReader.DbField("Tags", ',')]
        public string[] tags;
        [DbReader.DbField("Attr_ID", ',')]
        public int attrId;
        [DbReader.DbField("Level", ',')]
        public int level;
        [DbReader.DbField("Behavior", ',')]
        public string behavior;
        [DbReader.DbField("Skills", ',')]
        public int[] skills;
    }
}
