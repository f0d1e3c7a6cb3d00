/*
 * Loads the Actor_Attr table once at singleton init, then builds fresh AttrData objects from the
 * row that matches an id and level. Init must run before Create, since rows is filled only there.
 */
using System.Collections.Generic;

namespace Cyrivan.AttrNs
{
    /// <summary>
    /// The constant attributes of an actor template at a level, from the Actor_Attr table.
    /// </summary>
    public class RawConstAttrFactory : Singleton<RawConstAttrFactory>, ISingleton
    {
        /// <summary>
        /// Each field is read from the table column named in its DbField.
        /// </summary>
        class Row
        {
            [DbReader.DbField("id", ',')]
            public int id;
            [DbReader.DbField("level", ',')]
            public int level;
            [DbReader.DbField("hp_max", ',')]
            public float hpMax;
            [DbReader.DbField("cp_max", ',')]
            public float cpMax;
            [DbReader.DbField("vp_max", ',')]
            public float vpMax;
            [DbReader.DbField("attack", ',')]
            public float attack;
            [DbReader.DbField("defence", ',')]
            public float defence;
            [DbReader.DbField("critical", ',')]
            public float critical;
            [DbReader.DbField("anti_critical", ',')]
            public float antiCritical;
        }

        private List<Row> rows;

        void ISingleton.Init()
        {
            rows = DbReader.Read<Row>(LocalDb.cur.ReadFullTable("Actor_Attr"), 20);
        }

        /// <summary>
        /// A new copy each call; null when the template has no row for that level.
        /// </summary>
        public AttrData Create(int id, int level)
        {
            // A linear search that returns the first match, so a duplicate id and level pair uses
            // the earlier row.
            Row row = rows.Find(r => r.id == id && r.level == level);
            if (row == null)
            {
                return null;
            }
            // Only the seven attribute columns are set; other attribute types stay 0 and all
            // statuses false.
            AttrData data = new AttrData();
            data.Set(AttrType.HpMax, row.hpMax);
            data.Set(AttrType.CpMax, row.cpMax);
            data.Set(AttrType.VpMax, row.vpMax);
            data.Set(AttrType.Attack, row.attack);
            data.Set(AttrType.Defence, row.defence);
            data.Set(AttrType.Critical, row.critical);
            data.Set(AttrType.AntiCritical, row.antiCritical);
            return data;
        }
    }
}
