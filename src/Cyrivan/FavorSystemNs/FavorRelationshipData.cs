using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cyrivan.FavorSystemNs
{
	/// <summary>
	/// One relationship tier, a row of the "Favor_Relationship" table: its favor band
	/// [MinValue, MaxValue), the tiers a value above or below the band moves to (-1 for none: a
	/// friend becomes a lover only by confessing), and what the tier allows.
	/// </summary>
	public class FavorRelationshipData
	{
		[DbReader.DbField("ID", ',')]
		public int id;
		[DbReader.DbField("Name_ID", ',')]
		public int nameId;
		[DbReader.DbField("Type", ',')]
		public int typeId;
		[DbReader.DbField("Min_Value", ',')]
		public int MinValue;
		[DbReader.DbField("Max_Value", ',')]
		public int MaxValue;
		[DbReader.DbField("Up_ID", ',')]
		public int upId;
		[DbReader.DbField("Down_ID", ',')]
		public int downId;
		[DbReader.DbField("Can_Express", ',')]
		public int canExpressFlag;
		[DbReader.DbField("Express_Chance", ',')]
		public float[] expressChance;
		[DbReader.DbField("Can_Propose", ',')]
		public int canProposeFlag;
		[DbReader.DbField("Propose_Chance", ',')]
		public float[] proposeChance;
		[DbReader.DbField("Upgrade_Tips", ',')]
		public int upgradeTips;
		[DbReader.DbField("Downgrade_Tips", ',')]
		public int downgradeTips;

		static Dictionary<int, FavorRelationshipData> refDatas = new Dictionary<int, FavorRelationshipData>();

		public FavorRelationshipType type
		{
			get { return (FavorRelationshipType)typeId; }
		}

		public bool canExpress
		{
			get { return canExpressFlag == 1; }
		}

		public bool canPropose
		{
			get { return canProposeFlag == 1; }
		}

		public static void LoadDataBase()
		{
			refDatas.Clear();
			foreach (FavorRelationshipData data in DbReader.Read<FavorRelationshipData>(LocalDb.cur.ReadFullTable("Favor_Relationship"), 16))
			{
				refDatas[data.id] = data;
			}
		}

		public static void ClearData()
		{
			refDatas.Clear();
		}

		public static FavorRelationshipData GetRefData(int id)
		{
			FavorRelationshipData data;
			if (!refDatas.TryGetValue(id, out data))
			{
				Debug.LogError("FavorRelationshipData not found: " + id);
			}
			return data;
		}

		public bool InRange(int favorValue)
		{
			return favorValue >= MinValue && favorValue < MaxValue;
		}

		/// <summary>
		/// A favor value inside this tier's band for one outside it: with gainType 0 the nearest
		/// one, else the band's lowest.
		/// </summary>
		public int GetValue(int favorValue, int gainType)
		{
			if (gainType != 0)
			{
				return MinValue;
			}
			return Math.Max(MinValue, Math.Min(favorValue, MaxValue - 1));
		}

		/// <summary>
		/// Moves relationship one tier when favorValue is out of this tier's band and the tier has
		/// somewhere to go that way.
		/// </summary>
		public bool NeedChange(int favorValue, ref FavorRelationshipId relationship)
		{
			if (favorValue >= MaxValue && upId != -1)
			{
				relationship = (FavorRelationshipId)upId;
				return true;
			}
			if (favorValue < MinValue && downId != -1)
			{
				relationship = (FavorRelationshipId)downId;
				return true;
			}
			return false;
		}

		/// <summary>
		/// The tip text shown on reaching the tier, -1 for none.
		/// </summary>
		public static int GetUpgradeTemplate(FavorRelationshipId relationship)
		{
			FavorRelationshipData data = GetRefData((int)relationship);
			return data == null ? -1 : data.upgradeTips;
		}

		public static int GetDowngradeTemplate(FavorRelationshipId relationship)
		{
			FavorRelationshipData data = GetRefData((int)relationship);
			return data == null ? -1 : data.downgradeTips;
		}
	}
}
