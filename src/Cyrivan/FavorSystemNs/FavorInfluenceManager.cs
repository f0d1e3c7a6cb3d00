using System.Collections.Generic;
using Cyrivan.ModuleNs;

namespace Cyrivan.FavorSystemNs
{
	/// <summary>
	/// Keeps each villager's relationship tier applied as feature modifiers (FavorInfluenceItem).
	/// Nothing is saved: FavorManager re-applies every tier when it loads its record.
	/// </summary>
	[ModuleRequire(typeof(FeatureNs.FeatureModule))]
	public class FavorInfluenceManager : Module<FavorInfluenceManager>
	{
		Dictionary<int, FavorInfluenceItem> items = new Dictionary<int, FavorInfluenceItem>();

		protected override void OnLoad()
		{
			base.OnLoad();
			Dictionary<int, List<FavorRelationInfluenceData>> byNpc = new Dictionary<int, List<FavorRelationInfluenceData>>();
			foreach (FavorRelationInfluenceData data in DbReader.Read<FavorRelationInfluenceData>(LocalDb.cur.ReadFullTable("Favor_Influence"), 20))
			{
				data.Parse();
				if (!byNpc.ContainsKey(data.npcId))
				{
					byNpc[data.npcId] = new List<FavorRelationInfluenceData>();
				}
				byNpc[data.npcId].Add(data);
			}
			foreach (KeyValuePair<int, List<FavorRelationInfluenceData>> pair in byNpc)
			{
				items[pair.Key] = new FavorInfluenceItem(pair.Key, pair.Value);
			}
		}

		protected override void OnTerminate()
		{
			base.OnTerminate();
			foreach (FavorInfluenceItem item in items.Values)
			{
				item.runningData.Clear();
			}
		}

		/// <summary>
		/// A villager without influence rows has nothing to apply.
		/// </summary>
		public void UpdateInfluence(int npcId, FavorRelationshipId relationId)
		{
			FavorInfluenceItem item;
			if (items.TryGetValue(npcId, out item))
			{
				item.UpdateModifier(relationId);
			}
		}
	}
}
