using System.Linq;

namespace Cyrivan.ItemSystem
{
    /// <summary>
    /// One row of the Item table: what every item of an id shares. Lists are split on ','.
    /// </summary>
    public class ItemBaseConfData
    {
        [DbReader.DbField("id", ',')]
        public int ID;

        [DbReader.DbField("name", ',')]
        public int nameId;

        [DbReader.DbField("desc", ',')]
        public int descId;

        [DbReader.DbField("icon", ',')]
        public string IconPath;

        [DbReader.DbField("type", ',')]
        int[] types = new int[0];

        /// <summary>
        /// How many of this item one slot holds.
        /// </summary>
        [DbReader.DbField("stack", ',')]
        public int StackLimitedNumber = 1;

        /// <summary>
        /// Inventory tags, matched against what an NPC likes.
        /// </summary>
        [DbReader.DbField("tags", ',')]
        public int[] tags = new int[0];

        [DbReader.DbField("gift_tags", ',')]
        public int[] gift_TagID = new int[0];

        public string Name
        {
            get { return TextMgr.GetStr(nameId); }
        }

        public ItemType[] ItemType
        {
            get { return types.Select(it => (ItemType)it).ToArray(); }
        }

        public bool ContainsType(ItemType type)
        {
            return types.Contains((int)type);
        }
    }
}
