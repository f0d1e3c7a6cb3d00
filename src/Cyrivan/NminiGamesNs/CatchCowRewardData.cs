/*
 * Holds the cow-catching reward table and looks up rewards by row. DbReader fills each
 * CatchCowRewardData row from the GameRewards_CatchCow table. Every column is a ';'-separated list
 * whose non-empty entries are each parsed into an IdCount, with ',' separating that entry's parts.
 * CatchCowRewardMgr loads the rows on first use into one static list shared by both lookups, and
 * picks a row by the given count clamped into the table's range.
 */
using System.Collections.Generic;
using ItemAsset;
using UnityEngine;

namespace Cyrivan.NminiGamesNs
{
    public class CatchCowRewardData
    {
        /// <summary>
        /// Each field holds one string per ';' segment of its column, and empty segments are
        /// skipped when rewards are built.
        /// </summary>
        [DbReader.DbField("Cow", ';')]
        private string[] cow;
        [DbReader.DbField("SmallCow", ';')]
        private string[] smallCow;
        [DbReader.DbField("Horse", ';')]
        private string[] horse;
        [DbReader.DbField("Sheep", ';')]
        private string[] sheep;

        [DbReader.DbField("Common", ';')]
        private string[] general;


        public List<IdCount> GetGeneralReward()
        {
            List<IdCount> idCounts = new List<IdCount>();
            // A null column ends the loop at once, so the method returns an empty list rather than
            // failing.
            for (int i = 0; general != null && i < general.Length; i++)
            {
                if (!string.IsNullOrEmpty(general[i]))
                {
                    idCounts.Add(new IdCount(general[i], ','));
                }
            }
            return idCounts;
        }

        public List<IdCount> GetReward(AninmalType type)
        {
            List<IdCount> idCounts = new List<IdCount>();
            string[] stringArray;
            // Only the four animal types have a column; Max and any other value return an empty
            // list.
            switch (type)
            {
                case AninmalType.Cow:
                    stringArray = cow;
                    break;
                case AninmalType.Smal_Cow:
                    stringArray = smallCow;
                    break;
                case AninmalType.Horse:
                    stringArray = horse;
                    break;
                case AninmalType.Sheep:
                    stringArray = sheep;
                    break;
                case AninmalType.Max:
                    return idCounts;
                default:
                    return idCounts;
            }
            for (int i = 0; stringArray != null && i < stringArray.Length; i++)
            {
                if (!string.IsNullOrEmpty(stringArray[i]))
                {
                    idCounts.Add(new IdCount(stringArray[i], ','));
                }
            }
            return idCounts;
        }
    }

    public class CatchCowRewardMgr
    {
        /// <summary>
        /// Cached for the lifetime of the program once the first lookup has read the table.
        /// </summary>
        static List<CatchCowRewardData> datas;

        public static List<IdCount> GetGeneralResult(int count)
        {
            if (null == datas)
            {
                datas = DbReader.Read<CatchCowRewardData>(LocalDb.cur.ReadFullTable("GameRewards_CatchCow"), 20);
            }
            // The count is clamped to a valid row: with 5 rows, a count of 7 reads row 4 and a
            // count of -1 reads row 0.
            return datas[Mathf.Clamp(count, 0, datas.Count - 1)].GetGeneralReward();
        }

        public static List<IdCount> GetResult(int count,AninmalType type)
        {
            if (null == datas)
            {
                datas = DbReader.Read<CatchCowRewardData>(LocalDb.cur.ReadFullTable("GameRewards_CatchCow"), 20);
            }
            // Uses the same clamped row selection as GetGeneralResult, then picks the column for
            // the given animal type.
            return datas[Mathf.Clamp(count,0,datas.Count - 1)].GetReward(type);
        }
    }

}
