using System;
using System.Collections.Generic;

namespace Cyrivan
{
    /// <summary>
    /// An item (or monster, NPC...) id with a count. Written in the tables as "id_count" pairs
    /// joined by ',' unless the reader names other separators.
    /// </summary>
    [Serializable]
    public class IdCount
    {
        public int id;
        public int count;

        public IdCount(int id, int count)
        {
            this.id = id;
            this.count = count;
        }

        /// <summary>
        /// "id{separator}count"; a missing count gives 1.
        /// </summary>
        public IdCount(string str, char separator)
        {
            string[] parts = str.Split(separator);
            id = int.Parse(parts[0].Trim());
            count = parts.Length > 1 ? int.Parse(parts[1].Trim()) : 1;
        }

        /// <summary>
        /// Empty text or "-1" gives an empty list; empty entries are skipped.
        /// </summary>
        public static List<IdCount> GetIdCountList(string str, char listSeparator = ',', char pairSeparator = '_')
        {
            List<IdCount> list = new List<IdCount>();
            if (string.IsNullOrEmpty(str) || str.Trim() == "-1")
                return list;
            foreach (string part in str.Split(listSeparator))
            {
                if (!string.IsNullOrEmpty(part.Trim()))
                    list.Add(new IdCount(part, pairSeparator));
            }
            return list;
        }

        /// <summary>
        /// A new list with the counts of both, added up by id; the inputs are left as they are.
        /// </summary>
        public static List<IdCount> MergeList(List<IdCount> a, List<IdCount> b)
        {
            List<IdCount> result = CloneList(a);
            foreach (IdCount ic in b)
            {
                IdCount same = result.Find(it => it.id == ic.id);
                if (same != null)
                    same.count += ic.count;
                else
                    result.Add(new IdCount(ic.id, ic.count));
            }
            return result;
        }

        /// <summary>
        /// Sorts in place by id.
        /// </summary>
        public static void SortList(List<IdCount> list)
        {
            list.Sort((x, y) => x.id.CompareTo(y.id));
        }

        public static List<IdCount> CloneList(List<IdCount> list)
        {
            return list.ConvertAll(it => new IdCount(it.id, it.count));
        }
    }
}
