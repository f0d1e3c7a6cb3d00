using System.Collections.Generic;
using Cyrivan.ModuleNs;

namespace Cyrivan.ItemSystem
{
    /// <summary>
    /// Reads the Item table once and hands out each id's data.
    /// </summary>
    public class ItemDataMgr : Module<ItemDataMgr>
    {
        public List<ItemCommon> itemBaseList = new List<ItemCommon>();
        Dictionary<int, ItemCommon> itemBaseDic = new Dictionary<int, ItemCommon>();

        protected override void OnLoad()
        {
            base.OnLoad();
            itemBaseList = DbReader.Read<ItemCommon>(LocalDb.cur.ReadFullTable("Item"));
            itemBaseDic.Clear();
            foreach (ItemCommon item in itemBaseList)
            {
                itemBaseDic[item.ID] = item;
            }
        }

        /// <summary>
        /// Null for an id the table lacks.
        /// </summary>
        public ItemCommon GetItemBaseData(int id)
        {
            ItemCommon data;
            itemBaseDic.TryGetValue(id, out data);
            return data;
        }

        public string GetIconPath(int id)
        {
            ItemCommon data = GetItemBaseData(id);
            return data == null ? string.Empty : data.IconPath;
        }
    }
}
