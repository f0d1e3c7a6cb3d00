using System.Collections.Generic;

namespace Cyrivan.EG
{
    /// <summary>
    /// The dates' tables: a villager's date group (Date_Group rows, each open from a favor value,
    /// for lovers' dates or for play), the places to go (Date_Project) and the events there
    /// (Date_Event).
    /// </summary>
    public static class EGData
    {
        class GroupRow
        {
            [DbReader.DbField("Group_ID", ' ')]
            public int groupId;
            [DbReader.DbField("Favor_Min", ' ')]
            public int favorMin;
            /// <summary>
            /// 1: the lovers' dates; 0: going out to play.
            /// </summary>
            [DbReader.DbField("Lover", ' ')]
            public int lover;
            [DbReader.DbField("Projects", ',')]
            public int[] projects;
            /// <summary>
            /// "eventId_rate" pairs: the events this group likes, rate -1..1.
            /// </summary>
            [DbReader.DbField("Events", ',')]
            public string[] events;
        }

        class ProjectRow
        {
            [DbReader.DbField("ID", ' ')]
            public int id;
            [DbReader.DbField("Name_ID", ' ')]
            public int nameId;
            [DbReader.DbField("Place", ' ')]
            public string place;
        }

        class EventRow
        {
            [DbReader.DbField("ID", ' ')]
            public int id;
            [DbReader.DbField("Place", ' ')]
            public string place;
        }

        static List<GroupRow> groups;
        static List<ProjectRow> projects;
        static List<EventRow> events;

        public static void LoadData()
        {
            groups = DbReader.Read<GroupRow>(LocalDb.cur.ReadFullTable("Date_Group"));
            projects = DbReader.Read<ProjectRow>(LocalDb.cur.ReadFullTable("Date_Project"));
            events = DbReader.Read<EventRow>(LocalDb.cur.ReadFullTable("Date_Event"));
        }

        static IEnumerable<GroupRow> Open(int grpID, int favor, bool isLover)
        {
            foreach (GroupRow row in groups)
            {
                if (row.groupId == grpID && favor >= row.favorMin && (row.lover == 0 || isLover))
                {
                    yield return row;
                }
            }
        }

        /// <summary>
        /// Some place of the villager's group is open at this favor.
        /// </summary>
        public static bool CanEngagement(int grpID, int favor, bool isLover)
        {
            foreach (GroupRow row in Open(grpID, favor, isLover))
            {
                if (row.projects.Length > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The places open at this favor, the lovers' ones for a date, the others for play.
        /// </summary>
        public static int[] GetDateIds(int grpID, int favor, bool isDate)
        {
            List<int> ids = new List<int>();
            foreach (GroupRow row in Open(grpID, favor, isDate))
            {
                if ((row.lover == 1) == isDate)
                {
                    ids.AddRange(row.projects);
                }
            }
            return ids.ToArray();
        }

        public static int GetDateName(int dateId)
        {
            ProjectRow row = projects.Find(p => p.id == dateId);
            return row == null ? 0 : row.nameId;
        }

        public static string GetDatePlace(int dateId)
        {
            ProjectRow row = projects.Find(p => p.id == dateId);
            return row == null ? string.Empty : row.place;
        }

        public static int[] GetEventIds(int grpID, int favor, bool isLover)
        {
            List<int> ids = new List<int>();
            foreach (GroupRow row in Open(grpID, favor, isLover))
            {
                foreach (string pair in row.events)
                {
                    int id = int.Parse(pair.Split('_')[0]);
                    if (!ids.Contains(id))
                    {
                        ids.Add(id);
                    }
                }
            }
            return ids.ToArray();
        }

        public static string GetEventPlace(int eventId)
        {
            EventRow row = events.Find(e => e.id == eventId);
            return row == null ? string.Empty : row.place;
        }

        /// <summary>
        /// How much the villager's group likes the event, -1..1; 0 for an event it doesn't list.
        /// </summary>
        public static float GetEventRate(int grpID, int eventId)
        {
            foreach (GroupRow row in groups)
            {
                if (row.groupId != grpID)
                {
                    continue;
                }
                foreach (string pair in row.events)
                {
                    string[] parts = pair.Split('_');
                    if (int.Parse(parts[0]) == eventId)
                    {
                        return float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
            }
            return 0f;
        }
    }
}
