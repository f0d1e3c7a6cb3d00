using System.IO;
using Cyrivan.ItemSystem;

namespace Cyrivan.HomeNs
{
    /// <summary>
    /// A storage chest in the home: an item table of SystemId slots, all open, kept in the save.
    /// </summary>
    public class StorageUnit : Unit
    {
        public ItemTable Storeage { get; private set; }

        /// <summary>
        /// The chest's item name, the storage screen's title.
        /// </summary>
        public int ItemNameId
        {
            get { return ItemObject.CreateItem(ItemId).ItemBase.nameId; }
        }

        protected override void OnInit()
        {
            base.OnInit();
            Storeage = new ItemTable(SystemId);
            Storeage.UnlockRow(Storeage.Size);
        }

        protected override void OnSerialize(BinaryWriter w)
        {
            base.OnSerialize(w);
            Storeage.Serialize(w);
        }

        protected override void OnDeserialize(BinaryReader r)
        {
            base.OnDeserialize(r);
            OnInit();
            Storeage.Deserialize(r);
        }
    }
}
