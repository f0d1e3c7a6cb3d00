using System.Collections.Generic;
using System.IO;
using Cyrivan.ArchiveNs;

namespace Cyrivan.AppearNs
{
    /// <summary>
    /// The character creator's choice of bare look, for each sex: which of the units the
    /// Appear_Unit table lists for each part (AppearPartEnum) is worn. A new game starts on the
    /// first unit of each; the choice is saved.
    /// </summary>
    public class CustomActorAppearArchiveModule : ArchivableModule<CustomActorAppearArchiveModule>
    {
        private class UnitRow
        {
            [DbReader.DbField("Part", ',')]
            public int part;
            [DbReader.DbField("Gender", ',')]
            public int gender;
            [DbReader.DbField("Units", ',')]
            public string[] units;
        }

        private List<UnitRow> rows;
        private int[][] indexes = { new int[(int)AppearPartEnum.Max], new int[(int)AppearPartEnum.Max] };

        protected override void OnLoad()
        {
            base.OnLoad();
            rows = DbReader.Read<UnitRow>(LocalDb.cur.ReadFullTable("Appear_Unit"), 8);
        }

        protected override void OnInit()
        {
            base.OnInit();
            for (int i = 0; i < indexes.Length; i++)
            {
                System.Array.Clear(indexes[i], 0, indexes[i].Length);
            }
        }

        /// <summary>
        /// The unit worn on the part ("prefab path:model name"), null for a part with no units.
        /// </summary>
        public string GetAppearUnit(AppearPartEnum part, bool isMan)
        {
            string[] units = GetUnits(part, isMan);
            if (units.Length == 0)
            {
                return null;
            }
            return units[indexes[GenderIndex(isMan)][(int)part] % units.Length];
        }

        public void SetIndex(int index, AppearPartEnum part, bool isMan)
        {
            indexes[GenderIndex(isMan)][(int)part] = index;
        }

        /// <summary>
        /// Each part of that sex gets one of its units at random.
        /// </summary>
        public void Random(bool isMan)
        {
            for (int i = 0; i < (int)AppearPartEnum.Max; i++)
            {
                int count = GetUnits((AppearPartEnum)i, isMan).Length;
                SetIndex(count > 0 ? UnityEngine.Random.Range(0, count) : 0, (AppearPartEnum)i, isMan);
            }
        }

        private string[] GetUnits(AppearPartEnum part, bool isMan)
        {
            UnitRow row = rows.Find(r => r.part == (int)part && r.gender == GenderIndex(isMan));
            return row != null ? row.units : new string[0];
        }

        private static int GenderIndex(bool isMan)
        {
            return (int)(isMan ? Gender.Male : Gender.Female);
        }

        protected override void Serialize(BinaryWriter w)
        {
            for (int i = 0; i < indexes.Length; i++)
            {
                for (int j = 0; j < indexes[i].Length; j++)
                {
                    w.Write(indexes[i][j]);
                }
            }
        }

        protected override void Deserialize(BinaryReader r)
        {
            for (int i = 0; i < indexes.Length; i++)
            {
                for (int j = 0; j < indexes[i].Length; j++)
                {
                    indexes[i][j] = r.ReadInt32();
                }
            }
        }
    }
}
