/*
 * A favor behavior for gift giving. Init takes its cap and on/off switch from a GiveGiftInitArg,
 * and CanExecute checks the switch, the item and the count. Execute adds the item's favor value
 * and bumps the count, and the day-end callback resets the count on a schedule set by NpcType.
 */
using System;
using System.IO;
using LinqTools;
using Cyrivan.ModuleNs;
using Cyrivan.ItemSystem;

namespace Cyrivan.FavorSystemNs
{
	public class FavorBehavior_GiveGift : IFavorBehavior
	{
		public int ID {
			get {
				return 0;
			}
		}

		public int GiveGiftCount;
		public int MaxGiveGiftCount;
		public bool CanGiveGift;

		void IFavorBehavior.Init (object[] args)
		{
			GiveGiftInitArg giveGiftInitArg = FavorUtility.FilterArgument<GiveGiftInitArg> (args);
			MaxGiveGiftCount = giveGiftInitArg.MaxGiveGiftCount;
			CanGiveGift = giveGiftInitArg.CanGiveGift;
		}

		object IFavorBehavior.GetHandler ()
		{
			return this;
		}

		bool IFavorBehavior.CanExecute (FavorObject favorObject, object[] args)
		{
			if (!CanGiveGift) {
				return false;
			}
			bool flag = true;
			// Only an ItemObject in args is tested; with none present, the count alone decides.
			object obj = args.FirstOrDefault ((object m) => m is ItemObject);
			if (obj != null) {
				var itemObject = obj as ItemObject;
				if (itemObject.ItemBase.IsGift == 0) {
					return false;
				}
			}
			// With MaxGiveGiftCount 2, two Execute calls block further gifts until the next reset.
			if (GiveGiftCount >= MaxGiveGiftCount) {
				flag = false;
			}
			return flag;
		}

		object IFavorBehavior.Execute (FavorObject favorObject, object[] args)
		{
			// Unlike in CanExecute, args[0] must be a boxed int item ID.
			GiveGiftResult favorBehaviorInfo = GetFavorBehaviorInfo (favorObject, (int)args [0]);
			GiveGiftCount++;
			Module<FavorManager>.Self.GainFavorValue (favorObject.ID, 0, favorBehaviorInfo.FavorValue, true);
			favorObject.HasCommunicated ();
			return favorBehaviorInfo;
		}

		public GiveGiftResult GetFavorBehaviorInfo (FavorObject favorObject, int itemID)
		{
			return FavorUtility.GetFavorBehaviorInfo (favorObject.ID, itemID);
		}

		void IFavorBehavior.OnDayFinishedCBMethod (FavorObject favorObject)
		{
			// Type 1 resets daily, type 2 only when the new day is Monday, and type 3 on the first
			// day of the month; any other type never resets.
			if (favorObject.NpcType == 1) {
				GiveGiftCount = 0;
			} else if (favorObject.NpcType == 2) {
				if (Module<TimeManager>.Self.DateTime.DayOfWeek == (int)DayOfWeek.Monday) {
					GiveGiftCount = 0;
				}
			} else if (favorObject.NpcType == 3 && Module<TimeManager>.Self.DateTime.Day == 1) {
				GiveGiftCount = 0;
			}
		}

		void IFavorBehavior.Serialize (BinaryWriter w)
		{
			// Only the count is saved; the cap and switch come back through Init.
			w.Write (GiveGiftCount);
		}

		void IFavorBehavior.Deserialize (BinaryReader r)
		{
			GiveGiftCount = r.ReadInt32 ();
		}
	}
}
