using System.Collections.Generic;

namespace Cyrivan.FavorSystemNs
{
	/// <summary>
	/// One row of the "Favor_Influence" table: the feature modifiers ("Type_param", see
	/// FeatureModule.AddModifier) a villager grants from each relationship tier up. Params is
	/// "tier:modifier$modifier" entries split on ';', in ascending tier order.
	/// </summary>
	public class FavorRelationInfluenceData
	{
		[DbReader.DbField("Npc_ID", ',')]
		public int npcId;
		[DbReader.DbField("Params", ';')]
		public string[] paramsStr;

		public List<DoubleValue<int, string[]>> relationParamsList = new List<DoubleValue<int, string[]>>();

		public void Parse()
		{
			relationParamsList.Clear();
			foreach (string entry in paramsStr)
			{
				string[] parts = entry.Split(':');
				string[] modifiers = parts.Length > 1 && parts[1].Length > 0 ? parts[1].Split('$') : null;
				relationParamsList.Add(new DoubleValue<int, string[]>(int.Parse(parts[0]), modifiers));
			}
		}
	}
}
