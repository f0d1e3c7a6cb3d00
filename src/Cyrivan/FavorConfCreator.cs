/*
 * Loads the "Gift" table as the module loads and turns each row's packed text columns into typed
 * favor values and dialogs, which the favor system then reads through GiftConfList. Three local
 * parsers handle the column formats. Each one treats the literal "0" as no data and returns the
 * matching Empty value, whose arrays and strings are null rather than zero-length. Rows are
 * changed in place, so GiftConfList is null before load and fully parsed after it.
 */
using System.Collections.Generic;
using System.Linq;
using Cyrivan.ModuleNs;
using Cyrivan.FavorSystemNs;

namespace Cyrivan
{
	public class FavorConfCreator : Module<FavorConfCreator>
	{
		private List<FavorManagerConfInfo> mGiftConfList;

		public List<FavorManagerConfInfo> GiftConfList { get { return mGiftConfList; } }

		protected override void OnLoad()
		{
			base.OnLoad();
			mGiftConfList = DbReader.Read<FavorManagerConfInfo>(LocalDb.cur.ReadFullTable("Gift"), 20);
			// Parses "default|tag_gain$tag_gain". For example, "5|3_10$7_20" gives
			// DefaultGainValue 5 and special values (tag 3, gain 10) and (tag 7, gain 20), while
			// "5|" gives a zero-length special array. Any value other than "0" must contain a '|'.
			System.Func<string, FavorValue> getFavorValue = arg =>
			{
				if (arg != "0") {
					var splits = arg.Split('|');
					return new FavorValue {
						DefaultGainValue = int.Parse (splits [0]),
						SpecialValues = string.IsNullOrEmpty (splits [1]) ? new FavorSpecialValue[0] : splits [1].Split ('$').Select (m => {
							var splits2 = m.Split ('_');
							return new FavorSpecialValue {
								InventoryTagID = int.Parse (splits2 [0]),
								GainValue = int.Parse (splits2 [1])
							};
						}).ToArray ()
					};
				} else {
					return FavorValue.Empty;
				}
			};
			// Uses the same layout as the value parser but keeps dialog IDs as strings: "D1|2_D2"
			// gives SpecialDialogID "D1" and one tag dialog (tag 2, "D2").
			System.Func<string, FavorDialog> getFavorDialog = arg =>
			{
				if (arg != "0") {
					var splits = arg.Split ('|');
					return new FavorDialog {
						SpecialDialogID = splits [0],
						TagDialogs = string.IsNullOrEmpty (splits [1]) ? new FavorTagDialog[0] : splits [1].Split ('$').Select (m => {
							var splits2 = m.Split ('_');
							return new FavorTagDialog {
								Tag = int.Parse (splits2 [0]),
								DialogID = splits2 [1]
							};
						}).ToArray ()
					};
				} else {
					return FavorDialog.Empty;
				}
			};
			// Expects five '$'-separated strings, assigned in the order excellent, like, neutral,
			// dislike, hate.
			System.Func<string, SimpleFavorDialog> getDialog = arg =>
			{
				if (arg != "0") {
					var splits = arg.Split ('$');
					return new SimpleFavorDialog {
						ExcellentStr = splits [0],
						LikeStr = splits [1],
						NeutralStr = splits [2],
						DislikeStr = splits [3],
						HateStr = splits [4]
					};
				} else {
					return SimpleFavorDialog.Empty;
				}
			};
			for (int i = 0; i < mGiftConfList.Count; i++) {
				var info = mGiftConfList [i];
				info.Dialogs_Excellent = getFavorDialog (info.Dialogs_ExcellentStr);
				info.FavorValues_Excellent = getFavorValue (info.Favor_ExcellentStr);
				info.Dialogs_Like = getFavorDialog (info.Dialogs_LikeStr);
				info.FavorValues_Like = getFavorValue (info.Favor_LikeStr);
				info.Dialogs_Dislike = getFavorDialog (info.Dialogs_DislikeStr);
				info.FavorValues_Dislike = getFavorValue (info.Favor_DislikeStr);
				info.Dialogs_Hate = getFavorDialog (info.Dialogs_HateStr);
				info.FavorValues_Hate = getFavorValue (info.Favor_HateStr);
				info.Dialogs_Neutral = getFavorDialog (info.Dialogs_NeutralStr);
				info.FavorValues_Neutral = getFavorValue (info.Favor_NeutralStr);
				info.Dialogs_Festival = getDialog (info.Dialogs_FestivalStr);
				info.Dialogs_Birthday = getDialog (info.Dialogs_BirthdayStr);
				// Drops zero entries, so [3,0,5] becomes [3,5] and an all-zero list becomes an
				// empty array.
				info.TagID_Excellent = info.TagID_Excellent.Where (m => m != 0).ToArray();
				info.TagID_Like = info.TagID_Like.Where (m => m != 0).ToArray();
				info.TagID_Hate = info.TagID_Hate.Where (m => m != 0).ToArray();
				info.TagID_Dislike = info.TagID_Dislike.Where (m => m != 0).ToArray();
			}
		}
	}
}
