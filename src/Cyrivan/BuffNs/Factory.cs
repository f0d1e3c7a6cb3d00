using System.Collections.Generic;
using Cyrivan.ActorNs;
using Cyrivan.AttrNs;

namespace Cyrivan.BuffNs
{
    /// <summary>
    /// Makes buffs from the Buff table: time above 0 gives a buff that runs out; plus is
    /// "attrType_value" entries split on ';' (AttrType numbers) or, when empty, status the
    /// statuses it turns on (Status numbers split on ','); rate_type an Actor.EType (3 for none)
    /// with its per-second rate a * max + b; effect ids split on ','.
    /// </summary>
    public class Factory : Singleton<Factory>, ISingleton
    {
        class Row
        {
            [DbReader.DbField("id", ',')]
            public int id;
            [DbReader.DbField("icon", ',')]
            public string icon;
            [DbReader.DbField("effect", ',')]
            public int[] effect;
            [DbReader.DbField("time", ',')]
            public float time;
            [DbReader.DbField("plus", ';')]
            public string[] plus;
            [DbReader.DbField("status", ',')]
            public int[] status;
            [DbReader.DbField("rate_type", ',')]
            public int rateType;
            [DbReader.DbField("rate_a", ',')]
            public float rateA;
            [DbReader.DbField("rate_b", ',')]
            public float rateB;
        }

        private List<Row> rows;

        void ISingleton.Init()
        {
            rows = DbReader.Read<Row>(LocalDb.cur.ReadFullTable("Buff"), 20);
        }

        /// <summary>
        /// A new buff each call; null for an id the table lacks.
        /// </summary>
        public BuffItem Create(int id)
        {
            Row row = rows.Find(r => r.id == id);
            if (row == null)
            {
                return null;
            }
            BuffItem item = row.time > 0f ? new TimedBuffItem { Time = row.time } : new BuffItem();
            item.id = row.id;
            item.icon = row.icon;
            item.effectId = row.effect;
            item.rateType = (Actor.EType)row.rateType;
            item.rate = new AxPlusB { a = row.rateA, b = row.rateB };
            if (row.plus.Length > 0)
            {
                AttrData.Value[] values = new AttrData.Value[row.plus.Length];
                for (int i = 0; i < values.Length; i++)
                {
                    string[] kv = row.plus[i].Split('_');
                    values[i] = new AttrData.Value { type = (AttrType)int.Parse(kv[0]), value = float.Parse(kv[1], System.Globalization.CultureInfo.InvariantCulture) };
                }
                item.modifier = new PlusModifier(values);
            }
            else if (row.status.Length > 0)
            {
                Status[] status = new Status[row.status.Length];
                for (int i = 0; i < status.Length; i++)
                {
                    status[i] = (Status)row.status[i];
                }
                item.modifier = new StatusModifier(status);
            }
            return item;
        }
    }
}
