/*
 * One row of the "Gift" table. DbReader fills the attributed fields from the named columns,
 * splitting TagID lists on ';' and the rest on ','. The raw *Str columns hold packed text that
 * FavorConfCreator.OnLoad parses into the typed fields at the end. Until then those typed fields
 * stay at their default values.
 */
namespace Cyrivan.FavorSystemNs
{
	public class FavorManagerConfInfo
	{
		[DbReader.DbField ("Gift_ID", ',')]
		public int Gift_ID;

		[DbReader.DbField ("TagID_Excellent", ';')]
		public int[] TagID_Excellent;

		[DbReader.DbField ("Dialogs_Excellent", ',')]
		public string Dialogs_ExcellentStr;

		[DbReader.DbField ("Favor_Excellent", ',')]
		public string Favor_ExcellentStr;

		[DbReader.DbField ("TagID_Like", ';')]
		public int[] TagID_Like;

		[DbReader.DbField ("Dialogs_Like", ',')]
		public string Dialogs_LikeStr;

		[DbReader.DbField ("Favor_Like", ',')]
		public string Favor_LikeStr;

		[DbReader.DbField ("TagID_Dislike", ';')]
		public int[] TagID_Dislike;

		[DbReader.DbField ("Dialogs_Dislike", ',')]
		public string Dialogs_DislikeStr;

		[DbReader.DbField ("Favor_Dislike", ',')]
		public string Favor_DislikeStr;

		[DbReader.DbField ("TagID_Hate", ';')]
		public int[] TagID_Hate;

		[DbReader.DbField ("Dialogs_Hate", ',')]
		public string Dialogs_HateStr;

		[DbReader.DbField ("Favor_Hate", ',')]
		public string Favor_HateStr;

		[DbReader.DbField ("Dialogs_Neutral", ',')]
		public string Dialogs_NeutralStr;

		[DbReader.DbField ("Favor_Neutral", ',')]
		public string Favor_NeutralStr;

		/// <summary>
		/// Kept as raw text, with no parsed counterpart.
		/// </summary>
		[DbReader.DbField ("Dialogs_Refuse", ',')]
		public string Dialogs_Refuse;

		[DbReader.DbField ("Dialogs_Birthday", ',')]
		public string Dialogs_BirthdayStr;

		[DbReader.DbField ("Dialogs_Festival", ',')]
		public string Dialogs_FestivalStr;

		/// <summary>
		/// Becomes MaxGiveGiftCount of FavorBehavior_GiveGift, the number of gifts allowed per
		/// reset period.
		/// </summary>
		[DbReader.DbField ("MaxGiveGift", ',')]
		public int MaxGiveGift;

		/// <summary>
		/// Passed to CreateFavorObject as the favor object's type.
		/// </summary>
		[DbReader.DbField ("Type", ',')]
		public int Type;

		[DbReader.DbField ("CanGift", ',')]
		public int CanGift;

		/// <summary>
		/// Filled by FavorConfCreator from the matching *Str column; a column of "0" yields the
		/// Empty value.
		/// </summary>
		public FavorDialog Dialogs_Excellent;
		public FavorValue FavorValues_Excellent;
		public FavorDialog Dialogs_Like;
		public FavorValue FavorValues_Like;
		public FavorDialog Dialogs_Dislike;
		public FavorValue FavorValues_Dislike;
		public FavorDialog Dialogs_Hate;
		public FavorValue FavorValues_Hate;
		public FavorDialog Dialogs_Neutral;
		public FavorValue FavorValues_Neutral;
		public SimpleFavorDialog Dialogs_Birthday;
		public SimpleFavorDialog Dialogs_Festival;
	}
}
