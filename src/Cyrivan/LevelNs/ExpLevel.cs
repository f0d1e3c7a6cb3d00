using System.Collections.Generic;
using System.IO;

namespace Cyrivan.LevelNs
{
    /// <summary>
    /// A level that experience raises: the Level_Exp table gives, for each level, the experience
    /// that leads to the next one. A level with no row is the top: it keeps no experience.
    /// </summary>
    public class ExpLevel : Level
    {
        class Row
        {
            [DbReader.DbField("level", ',')]
            public int level;
            [DbReader.DbField("exp", ',')]
            public int exp;
        }

        static List<Row> rows;

        public int exp { get; private set; }

        public ExpLevel(int level, int exp = 0) : base(level)
        {
            this.exp = exp;
        }

        /// <summary>
        /// The experience this level needs to reach the next; 0 at the top level.
        /// </summary>
        public int nextLevelExp
        {
            get
            {
                if (rows == null)
                {
                    rows = DbReader.Read<Row>(LocalDb.cur.ReadFullTable("Level_Exp"), 64);
                }
                Row row = rows.Find(r => r.level == level);
                return row == null ? 0 : row.exp;
            }
        }

        public override void AddExp(int value)
        {
            exp += value;
            int need = nextLevelExp;
            while (need > 0 && exp >= need)
            {
                exp -= need;
                level++;
                need = nextLevelExp;
            }
            if (need == 0)
            {
                exp = 0;
            }
        }

        public void Serialize(BinaryWriter w)
        {
            w.Write(level);
            w.Write(exp);
        }

        public void Deserialize(BinaryReader r)
        {
            level = r.ReadInt32();
            exp = r.ReadInt32();
        }
    }
}
