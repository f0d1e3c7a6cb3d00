using System.Collections.Generic;

namespace Cyrivan.NotebookSystem
{
    /// <summary>
    /// A creation's notebook entry: the pictures its pages show (Blueprint table, Pic_List a ','
    /// list of Blueprint_Pic ids), read once.
    /// </summary>
    public class BlueprintData
    {
        [DbReader.DbField("ID", ' ')]
        public int id;
        [DbReader.DbField("Pic_List", ',')]
        public int[] picIdLIst;

        static List<BlueprintData> datas;

        public static BlueprintData GetRefData(int creationId)
        {
            if (datas == null)
            {
                datas = DbReader.Read<BlueprintData>(LocalDb.cur.ReadFullTable("Blueprint"));
            }
            return datas.Find(d => d.id == creationId);
        }
    }
}
