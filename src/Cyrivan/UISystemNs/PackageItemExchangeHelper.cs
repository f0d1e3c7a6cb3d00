/*
 * Swaps one item between two slots. Each slot is in the player's package bags, the item bar, or
 * the storage table given to the constructor. SetFromInfo must run first, because it records the
 * source slot and caches its item. Exchange then reads the target item, puts it in the source
 * slot, and puts the cached item in the target slot. GetItem and SetItem route each call by area
 * to the player's bag or to the storage table.
 */
using Cyrivan.ItemSystem;
using Cyrivan.ModuleNs;

namespace Cyrivan.UISystemNs
{
	public class PackageItemExchangeHelper
	{
		public enum Area
		{
			Package,
			Itembar,
			Storeage,
			Max
		}

		private ItemTable storeage;

		private Area fromArea;

		private int fromBagIndex;

		/// <summary>
		/// Read once in SetFromInfo, so Exchange writes this cached object rather than re-reading
		/// the source slot.
		/// </summary>
		private ItemObject fromItem;

		public int fromIndex
		{
			get;
			private set;
		}

		public ItemObject FromItem
		{
			get
			{
				return fromItem;
			}
		}

		public PackageItemExchangeHelper(ItemTable storeage)
		{
			this.storeage = storeage;
		}

		public void SetFromInfo(Area fromArea, int fromIndex, int fromBagIndex = -1)
		{
			this.fromArea = fromArea;
			this.fromIndex = fromIndex;
			this.fromBagIndex = fromBagIndex;
			fromItem = GetItem(fromArea, fromIndex, fromBagIndex);
		}

		public void Exchange(Area toArea, int toIndex, int toBagIndex = -1)
		{
			// The target item is read before either write, so it is kept even though the second
			// SetItem overwrites its slot.
			ItemObject item = GetItem(toArea, toIndex, toBagIndex);
			SetItem(fromArea, fromIndex, fromBagIndex, item);
			SetItem(toArea, toIndex, toBagIndex, fromItem);
		}

		private ItemObject GetItem(Area area, int index, int bagIndex)
		{
			switch (area)
			{
			case Area.Package:
				return GetPackageItem(index, bagIndex);
			case Area.Itembar:
				return GetItembarItem(index);
			case Area.Storeage:
				return GetStoreageItem(index);
			// Area.Max and any other value give null, and SetItem leaves such areas unchanged.
			default:
				return null;
			}
		}

		private void SetItem(Area area, int index, int bagIndex, ItemObject item)
		{
			switch (area)
			{
			case Area.Package:
				SetPackageItem(index, bagIndex, item);
				break;
			case Area.Itembar:
				SetItembarItem(index, item);
				break;
			case Area.Storeage:
				SetStoreageItem(index, item);
				break;
			}
		}

		private ItemObject GetPackageItem(int index, int bagIntex)
		{
			return Module<Player>.Self.bag.GetItems(bagIntex).GetItemObj(index);
		}

		private void SetPackageItem(int index, int bagIntex, ItemObject item)
		{
			Module<Player>.Self.bag.GetItems(bagIntex).SetItemObj(index, item);
		}

		private ItemObject GetItembarItem(int index)
		{
			return Module<Player>.Self.bag.itemBar.itemBarItems[index];
		}

		private void SetItembarItem(int index, ItemObject item)
		{
			Module<Player>.Self.bag.itemBar.SetItemObject(item, index);
		}

		private ItemObject GetStoreageItem(int index)
		{
			return storeage.GetItemObj(index);
		}

		private void SetStoreageItem(int index, ItemObject item)
		{
			storeage.SetItemObj(index, item);
		}
	}
}
