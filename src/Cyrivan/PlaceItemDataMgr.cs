using System.Collections.Generic;
using Cyrivan.ModuleNs;

namespace Cyrivan
{
    /// <summary>
    /// The Place_Item table: what each placed piece of a layout (a breakable stone...) is, by
    /// its prefab name and its layout's group.
    /// </summary>
    public class PlaceItemDataMgr : Module<PlaceItemDataMgr>
    {
        List<PlaceItemData> datas = new List<PlaceItemData>();

        protected override void OnLoad()
        {
            base.OnLoad();
            datas = DbReader.Read<PlaceItemData>(LocalDb.cur.ReadFullTable("Place_Item"));
        }

        /// <summary>
        /// Null when no row has that prefab path (its Id is the path's hash) in that group.
        /// </summary>
        public PlaceItemData GetItemDataByName(string name, int group)
        {
            return datas.Find(d => d.Id == name.GetHashCode() && d.Group == group);
        }
    }
}
