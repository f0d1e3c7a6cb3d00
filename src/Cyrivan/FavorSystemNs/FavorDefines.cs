/*
 * Value types that hold parsed gift-table data. Each Empty is default(T), so its strings and
 * arrays are null and its ints are zero. This differs from the zero-length arrays the parsers
 * build for an empty list.
 */
namespace Cyrivan.FavorSystemNs
{
	public struct FavorDialog {
		public string SpecialDialogID;
		public FavorTagDialog[] TagDialogs;

		public static readonly FavorDialog Empty = default(FavorDialog);
	}

	public struct FavorSpecialValue {
		public int GainValue;
		public int InventoryTagID;
		public static readonly FavorSpecialValue Empty = default(FavorSpecialValue);
	}

	public struct FavorTagDialog {
		public int Tag;
		public string DialogID;
		public static readonly FavorTagDialog Empty = default(FavorTagDialog);
	}

	public struct FavorValue {
		public int DefaultGainValue;
		public FavorSpecialValue[] SpecialValues;
		public static readonly FavorValue Empty = default(FavorValue);
	}

	public struct SimpleFavorDialog {
		public string ExcellentStr;
		public string LikeStr;
		public string NeutralStr;
		public string DislikeStr;
		public string HateStr;
		public static readonly SimpleFavorDialog Empty = default(SimpleFavorDialog);
	}
}
