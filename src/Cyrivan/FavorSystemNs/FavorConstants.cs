/*
 * Fixed values for the favor system: save format versions, a blacklisted NPC ID, the favor range
 * from -50 to 1000, message IDs and the favor change on breakup.
 */
namespace Cyrivan.FavorSystemNs
{
	public class FavorConstants
	{
		public const int Version_000 = 201709200;
		public const int Version_GiftHistory = 201712130;
		public const int CurVersion = Version_GiftHistory;

		public const int BlackNpc_Higgins = 4000097;

		public const int MIN_FAVOR = -50;
		public const int MAX_FAVOR = 1000;
		public const int Relationship_Upgrade = 100548;
		public const int Relationship_Downgrade = 100547;
		public const int DoorLockTips = 100894;
		public const int Breakup_FavorValueChange = -200;
	}

	/// <summary>
	/// The Init argument that FavorBehavior_GiveGift picks out of its args array.
	/// </summary>
	public class GiveGiftInitArg
	{
		public int MaxGiveGiftCount;
		public bool CanGiveGift;
	}
}
