using System.Collections.Generic;

namespace Cyrivan.Missions
{
	/// <summary>
	/// The definition of a mission as its story script gives it (MissionManager.AddMissionBaseInfo):
	/// numbers, names, the villager who gives it, its group (commercial or town order level) and
	/// its content variants, each a description text the player may be offered.
	/// </summary>
	public class MissionBaseInfo
	{
		public int InstanceID;
		public int MissionNO;
		public int MissionNameId;
		public int MissionDescribeId;
		public int ReceiveNpc = -1;
		public bool IsMain;
		public MissionGroupType GroupType = MissionGroupType.Normal;
		public int GroupId;
		public string PreTalk = string.Empty;
		public List<int> contents = new List<int>();

		public bool IsOrder;

		/// <summary>
		/// Fills what follows from the fields above: orders are the commercial and town groups;
		/// a mission with no content variant has its description as the only one.
		/// </summary>
		public void ParseProperties()
		{
			IsOrder = GroupType == MissionGroupType.CommercialOrder || GroupType == MissionGroupType.TownOrder;
			if (contents.Count == 0)
			{
				contents.Add(MissionDescribeId);
			}
		}
	}

	/// <summary>
	/// One content variant a delivered mission offers (MissionManager.ShowMissionReceiveDialog).
	/// </summary>
	public class MissionContentBrief
	{
		public int missionId;
		public int chooseIndex;
		public int nameId;
		public int descriptionId;

		public MissionContentBrief(int missionId, int chooseIndex, int nameId, int descriptionId)
		{
			this.missionId = missionId;
			this.chooseIndex = chooseIndex;
			this.nameId = nameId;
			this.descriptionId = descriptionId;
		}
	}

	/// <summary>
	/// What submitting a mission pays: rows of the "Mission_Rewards" table, Items and Favor
	/// "id_count" entries split on ',' (Favor's id is the villager).
	/// </summary>
	public class MissionRewards
	{
		[DbReader.DbField("Mission_ID", ',')]
		public int missionId;
		[DbReader.DbField("Money", ',')]
		public int Money;
		[DbReader.DbField("Exp", ',')]
		public int Exp;
		[DbReader.DbField("Reputation", ',')]
		public int Reputation;
		[DbReader.DbField("Items", ',')]
		public string itemsStr;
		[DbReader.DbField("Favor", ',')]
		public string favorStr;

		public List<IdCount> ItemList = new List<IdCount>();
		public List<IdCount> FavorList = new List<IdCount>();

		static Dictionary<int, MissionRewards> rewards = new Dictionary<int, MissionRewards>();

		public static void LoadDataBase()
		{
			rewards.Clear();
			foreach (MissionRewards r in DbReader.Read<MissionRewards>(LocalDb.cur.ReadFullTable("Mission_Rewards"), 64))
			{
				r.ItemList = IdCount.GetIdCountList(r.itemsStr, ',', '_');
				r.FavorList = IdCount.GetIdCountList(r.favorStr, ',', '_');
				rewards[r.missionId] = r;
			}
		}

		public static void ClearData()
		{
			rewards.Clear();
		}

		/// <summary>
		/// A copy of the mission's row, so a change to it (a reputation bonus) stays with the one
		/// mission; no row pays nothing.
		/// </summary>
		public static MissionRewards Get(int missionId)
		{
			MissionRewards row;
			MissionRewards copy = new MissionRewards { missionId = missionId };
			if (rewards.TryGetValue(missionId, out row))
			{
				copy.Money = row.Money;
				copy.Exp = row.Exp;
				copy.Reputation = row.Reputation;
				copy.ItemList = new List<IdCount>(row.ItemList);
				copy.FavorList = new List<IdCount>(row.FavorList);
			}
			return copy;
		}
	}

	/// <summary>
	/// A line of the mission history: which mission ended, how, and when (game ticks).
	/// </summary>
	public class MissionHistoryRecord
	{
		public int InstanceId;
		public int MissionNameId;
		public MissionEndResult endResult;
		public long endTime;

		public MissionHistoryRecord()
		{
		}

		public MissionHistoryRecord(Mission mission, MissionEndResult endResult, long endTime)
		{
			InstanceId = mission.InstanceID;
			MissionNameId = mission.MissionShowName;
			this.endResult = endResult;
			this.endTime = endTime;
		}

		public void Serialize(System.IO.BinaryWriter w)
		{
			w.Write(InstanceId);
			w.Write(MissionNameId);
			w.Write((int)endResult);
			w.Write(endTime);
		}

		public void Deserialize(System.IO.BinaryReader r)
		{
			InstanceId = r.ReadInt32();
			MissionNameId = r.ReadInt32();
			endResult = (MissionEndResult)r.ReadInt32();
			endTime = r.ReadInt64();
		}
	}
}
