using System.Collections.Generic;
using Cyrivan.ActorNs;
using Cyrivan.ModuleNs;

namespace Cyrivan.Conversations
{
	/// <summary>
	/// A villager's free talk, rows of the "Free_Talk" table: a dialog unit for the first meeting,
	/// everyday social talk (one picked per day), talk in a scene (Condition is the scene name),
	/// jealous talk, talk while a mission runs and a line after a mission is done (Condition is
	/// the mission id).
	/// </summary>
	public class FreeTalk
	{
		public enum Kind
		{
			First = 0,
			Social = 1,
			Area = 2,
			Jealous = 3,
			RunningMission = 4,
			AccMission = 5,
		}

		[DbReader.DbField("NPC_ID", ',')]
		public int npcId;
		[DbReader.DbField("Type", ',')]
		public int type;
		[DbReader.DbField("Condition", ',')]
		public string condition;
		[DbReader.DbField("Dialog", ',')]
		public string dialog;

		static List<FreeTalk> talks = new List<FreeTalk>();
		static Dictionary<int, FreeTalk> todayTalks = new Dictionary<int, FreeTalk>();

		public static void LoadData()
		{
			talks = DbReader.Read<FreeTalk>(LocalDb.cur.ReadFullTable("Free_Talk"), 64);
			GenOneDayTalk(null);
		}

		public static void ClearData()
		{
			talks.Clear();
			todayTalks.Clear();
		}

		/// <summary>
		/// Picks each villager's social talk for the day.
		/// </summary>
		public static void GenOneDayTalk(System.Random rand)
		{
			if (rand == null)
			{
				rand = new System.Random();
			}
			todayTalks.Clear();
			Dictionary<int, List<FreeTalk>> social = new Dictionary<int, List<FreeTalk>>();
			foreach (FreeTalk talk in talks)
			{
				if (talk.type == (int)Kind.Social)
				{
					if (!social.ContainsKey(talk.npcId))
					{
						social[talk.npcId] = new List<FreeTalk>();
					}
					social[talk.npcId].Add(talk);
				}
			}
			foreach (KeyValuePair<int, List<FreeTalk>> pair in social)
			{
				todayTalks[pair.Key] = pair.Value[rand.Next(pair.Value.Count)];
			}
		}

		static DialogOne Find(int npcId, Kind kind, System.Predicate<string> condition)
		{
			FreeTalk talk = talks.Find(t => t.npcId == npcId && t.type == (int)kind && (condition == null || condition(t.condition)));
			return talk == null ? null : DialogUnit.GetDialogOneFromUnitStr(talk.dialog);
		}

		public static DialogOne GetFirstDialog(int npcId)
		{
			return Find(npcId, Kind.First, null);
		}

		public static DialogOne GetSocialTalk(int npcId)
		{
			FreeTalk talk;
			return todayTalks.TryGetValue(npcId, out talk) ? DialogUnit.GetDialogOneFromUnitStr(talk.dialog) : null;
		}

		public static DialogOne GetJealousTalk(int npcId)
		{
			return Find(npcId, Kind.Jealous, null);
		}

		public static DialogOne GetAreaTalk(int npcId)
		{
			Actor actor = Module<ActorMgr>.Self.Get(npcId);
			if (actor == null)
			{
				return null;
			}
			return Find(npcId, Kind.Area, scene => scene == actor.SceneName);
		}

		public static DialogOne GetRunningMissionTalk(IEnumerable<int> missionIds, int npcId)
		{
			foreach (int missionId in missionIds)
			{
				DialogOne dOne = Find(npcId, Kind.RunningMission, c => c == missionId.ToString());
				if (dOne != null)
				{
					return dOne;
				}
			}
			return null;
		}

		/// <summary>
		/// The unit string a villager says once after the mission is submitted, null for none.
		/// </summary>
		public static string GetAccMissionDialog(int missionId, int npcId)
		{
			FreeTalk talk = talks.Find(t => t.npcId == npcId && t.type == (int)Kind.AccMission && t.condition == missionId.ToString());
			return talk == null ? null : talk.dialog;
		}
	}

	public static class FreeTalkMission
	{
		public static string GetAccMissionDUnit(int missionId, int npcId)
		{
			return FreeTalk.GetAccMissionDialog(missionId, npcId);
		}
	}

	/// <summary>
	/// The dialogs a mission starts and ends with, rows of the "Mission_Talk" table.
	/// </summary>
	public class MissionTalk
	{
		[DbReader.DbField("Mission_ID", ',')]
		public int missionId;
		[DbReader.DbField("Start_Talk", ',')]
		public string startTalk;
		[DbReader.DbField("Submit_Talk", ',')]
		public string submitTalk;

		static MissionTalk Get(int missionId)
		{
			List<MissionTalk> rows = DbReader.Read<MissionTalk>(LocalDb.cur.SelectWhereSingle("Mission_Talk", "*", "Mission_ID", " = ", "'" + missionId + "'"));
			return rows.Count > 0 ? rows[0] : null;
		}

		public static DialogOne GetStartTalk(int missionId)
		{
			MissionTalk talk = Get(missionId);
			return talk == null ? null : DialogUnit.GetDialogOneFromUnitStr(talk.startTalk);
		}

		public static DialogOne GetSubmitTalk(int missionId)
		{
			MissionTalk talk = Get(missionId);
			return talk == null ? null : DialogUnit.GetDialogOneFromUnitStr(talk.submitTalk);
		}
	}

	/// <summary>
	/// What a shopkeeper says before the shop opens, rows of the "Store_Talk" table.
	/// </summary>
	public class StoreTalk
	{
		[DbReader.DbField("Store_ID", ',')]
		public int storeId;
		[DbReader.DbField("Dialog", ',')]
		public string dialog;

		public static DialogOne GetTalk(int storeId)
		{
			List<StoreTalk> rows = DbReader.Read<StoreTalk>(LocalDb.cur.SelectWhereSingle("Store_Talk", "*", "Store_ID", " = ", "'" + storeId + "'"));
			return rows.Count > 0 ? DialogUnit.GetDialogOneFromUnitStr(rows[0].dialog) : null;
		}
	}
}
