namespace Cyrivan.FavorSystemNs
{
	/// <summary>
	/// Ids of the favor behaviours (IFavorBehavior.ID): the gift one is 0, the dialog one 1, as in
	/// FavorBehaviorConst.
	/// </summary>
	public enum EFavorBehaviorId
	{
		GiveGift = FavorBehaviorConst.GIFT,
		Dialog = FavorBehaviorConst.DIALOGUE,
	}

	/// <summary>
	/// The events that run a favor behaviour, by the behaviour's id (FavorManager.ExecuteFavorBehavior).
	/// </summary>
	public enum FavorBehaviorEvent
	{
		GiveGift = FavorBehaviorConst.GIFT,
		Talk = FavorBehaviorConst.DIALOGUE,
	}

	/// <summary>
	/// The relationship type below which a villager is no partner: a type above stranger is a
	/// lover or a spouse.
	/// </summary>
	public static class RelationType
	{
		public const FavorRelationshipType stranger = FavorRelationshipType.Friend;
	}
}
