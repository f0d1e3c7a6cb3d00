using System.Collections.Generic;

namespace Cyrivan.NotebookSystem
{
    /// <summary>
    /// How many pages a notebook picture spans, 1 or 2 (Blueprint_Pic table), read once.
    /// </summary>
    public class BlueprintPicData
    {
        [DbReader.DbField("ID", ' ')]
        public int id;
        [DbReader.DbField("Page_Count", ' ')]
        public int pageCount;

        static List<BlueprintPicData> datas;

        /// <summary>
        /// A blank page (id -1) is one page; an unknown picture none.
        /// </summary>
        public static int GetPageCount(int picId)
        {
            if (picId < 0)
            {
                return 1;
            }
            if (datas == null)
            {
                datas = DbReader.Read<BlueprintPicData>(LocalDb.cur.ReadFullTable("Blueprint_Pic"));
            }
            BlueprintPicData data = datas.Find(d => d.id == picId);
            return data == null ? 0 : data.pageCount;
        }
    }
}
