using Cyrivan.ModuleNs;

namespace Cyrivan.FavorSystemNs
{
	/// <summary>
	/// Entering and leaving the lover tiers, which favor alone never reaches or leaves.
	/// </summary>
	public static class FavorRelationLover
	{
		/// <summary>
		/// A confession accepted: the first lover tier, then as far up as the favor value reaches.
		/// </summary>
		public static void BecomeLover(FavorObject favorObj)
		{
			favorObj.Relationship = FavorRelationshipId.PrimaryLover;
			FavorRelationshipUtil.TryUpgradeRelationShip(favorObj, true, true);
			FavorRelationshipUtil.PlayRelationshipChangeSound(true);
		}

		/// <summary>
		/// Back to the friend tiers with the break-up favor loss: the top friend tier, walked down
		/// to where the lowered value fits.
		/// </summary>
		public static void Breakup(FavorObject favorObj)
		{
			FavorRelationshipId origin = favorObj.Relationship;
			favorObj.GainFavorValue(-1, FavorConstants.Breakup_FavorValueChange, true, false);
			FavorRelationshipId target = FavorRelationshipId.SoulMate;
			FavorRelationshipUtil.CheckRelationshipChange(favorObj.FavorValue, ref target);
			FavorRelationshipUtil.ShowDowngradeRelationTips(favorObj.ID, origin, target);
			favorObj.Relationship = target;
			Module<FavorInfluenceManager>.Self.UpdateInfluence(favorObj.ID, favorObj.Relationship);
			FavorRelationshipUtil.PlayRelationshipChangeSound(false);
		}
	}

	public static class FavorRelationMarriage
	{
		/// <summary>
		/// The first couple tier, then as far up as the favor value reaches.
		/// </summary>
		public static void DoMarriage(FavorObject favorObj)
		{
			FavorRelationshipId origin = favorObj.Relationship;
			FavorRelationshipId target = FavorRelationshipId.NormalCouple;
			FavorRelationshipUtil.CheckRelationshipChange(favorObj.FavorValue, ref target);
			FavorRelationshipUtil.ShowUpgradeRelationTips(favorObj.ID, origin, target);
			favorObj.Relationship = target;
			Module<FavorInfluenceManager>.Self.UpdateInfluence(favorObj.ID, favorObj.Relationship);
			FavorRelationshipUtil.PlayRelationshipChangeSound(true);
		}
	}
}
