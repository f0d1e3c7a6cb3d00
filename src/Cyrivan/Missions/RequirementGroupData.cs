/*
 * Loads the req_type table into a static map from group id to requirement ids, and merges groups
 * into deduplicated RequirementData lists for order generation. The same file defines
 * OrderMission, the record of one order, with its persisted fields, its binary save format and the
 * helpers that build its NPC name and description text.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Cyrivan.Missions
{
	public class RequirementGroupData{
		public int id;
		public List<int> requirementIdList;

		public RequirementGroupData(int id, List<int> requirementIdList)
		{
			this.id = id;
			this.requirementIdList = requirementIdList;
		}
		
		public static Dictionary<int, RequirementGroupData> refDataDic;
		/// <summary>
		/// Replaces the map on each call. A repeated typeId throws from Dictionary.Add.
		/// </summary>
		public static void LoadDataBase()
		{
			refDataDic = new Dictionary<int, RequirementGroupData>();

			SqliteDataReader sqlReader = LocalDb.cur.ReadFullTable("req_type");
			while(sqlReader.Read())
			{
				int typeId = sqlReader.GetInt32(sqlReader.GetOrdinal("typeId"));
				string reqIdList = sqlReader.GetString(sqlReader.GetOrdinal("order_Rewards"));
				refDataDic.Add(
					typeId, 
					new RequirementGroupData(typeId, GameUtils.GetStringListInt(reqIdList, ','))
				);
			}
		}
		/// <summary>
		/// After this the map is null, so lookups fail until LoadDataBase runs again.
		/// </summary>
		public static void ClearData(){
			refDataDic = null;
		}
		public static RequirementGroupData GetRefData(int id){
			if(refDataDic.ContainsKey(id))
				return refDataDic[id];
			else{
				return null;
			}
		}
		/// <summary>
		/// Merges groups in order and keeps each requirement id once. An unknown group id throws
		/// KeyNotFoundException.
		/// </summary>
		public static List<RequirementData> GetReqirementsFromList(List<int> reqGroupList){
			List<RequirementData> result = new List<RequirementData>();
			foreach(var idGroup in reqGroupList){
				foreach(var reqId in refDataDic[idGroup].requirementIdList){
					if(result.Find(it=>it.id == reqId) == null)
						result.Add(RequirementData.GetRefData(reqId));
				}
			}

			return result;
		}
		/// <summary>
		/// Works like GetReqirementsFromList but keeps only requirements at exactly this level that
		/// pass the rank, season and weather checks. Example: if groups 1 and 2 both list a
		/// matching requirement, it appears once.
		/// </summary>
		public static List<RequirementData> GetLevelReqDataList(List<int> reqGroupList, int level, int rank, int season, int weather){
			List<RequirementData> result = new List<RequirementData>();
			foreach(var idGroup in reqGroupList){
				foreach(var reqId in refDataDic[idGroup].requirementIdList){
					RequirementData reqData = RequirementData.GetRefData(reqId);
					if(result.Find(it=>it.id == reqId) == null
					   && reqData.level == level
					   && reqData.IsRankOk(rank)
					   && reqData.IsSeasonOk(season)
					   && reqData.IsWeatherOk(weather))
						result.Add(RequirementData.GetRefData(reqId));
				}
			}
			
			return result;
		}
	}


	public class OrderMission{
		public OrderMissionState state;

		public int npcId;
		public bool isPersonal;
		public int orgId;

		public int itemId;
		public int itemCount;

		public int rewardGold;
		public int rewardExp;
		public int rewardLikability;
		public int rewardReputation;

		public int descripId;

		public string submitDialog;
		public string modelPath;

		public int level;
		public int deadline;

		public int missionIdNo;

		public long deliverTime;
		/// <summary>
		/// Stays -1 until EndOrder records a successful submission.
		/// </summary>
		public long submitTime = -1;


		public string Description{
			get{
				return GetDescription(descripId, orgId, npcId, itemId, itemCount);
			}
		}
		public string NpcName{
			get{
				return GetNpcName(orgId, npcId);
			}
		}
		/// <summary>
		/// An orgId of -1 means no organization and counts as local, as does any larger id;
		/// anything below -1 is non-local. Example: 3 is local with an organization, while -5 is
		/// non-local.
		/// </summary>
		public bool IsLocal{
			get{
				return GetIsLocal(orgId);
			}
		}
		public int SubmitNpc{
			get{
				if(IsLocal)
					return npcId;
				else
					return 4000009;
			}
		}
		/// <summary>
		/// Non-local orders return -2, which the positive check in EndOrder excludes from favor
		/// penalties.
		/// </summary>
		public int LikabilityNpc{
			get{
				if(IsLocal)
					return npcId;
				else
					return -2;
			}
		}

		private string OrgNameMark{
			get{return "{OrgName}";}
		}
		private string NpcNameMark{
			get{return "{NpcName}";}
		}

		/// <summary>
		/// Field order must match Deserialize exactly. submitDialog and modelPath must be non-null,
		/// because BinaryWriter.Write(string) rejects null.
		/// </summary>
		public void Serialize(System.IO.BinaryWriter w){
			w.Write((int)state);
			w.Write(npcId);
			w.Write(isPersonal);
			w.Write(orgId);
			w.Write(itemId);
			w.Write(itemCount);
			w.Write(rewardGold);
			w.Write(rewardExp);
			w.Write(rewardLikability);
			w.Write(rewardReputation);
			w.Write(descripId);
			w.Write(submitDialog);
			w.Write(modelPath);
			w.Write(level);
			w.Write(deadline);
			w.Write(missionIdNo);
			w.Write(deliverTime);
			w.Write(submitTime);
		}
		public void Deserialize(System.IO.BinaryReader r){
			state = (OrderMissionState)r.ReadInt32();
			npcId = r.ReadInt32();
			isPersonal = r.ReadBoolean();
			orgId = r.ReadInt32();
			itemId = r.ReadInt32();
			itemCount = r.ReadInt32();
			rewardGold = r.ReadInt32();
			rewardExp = r.ReadInt32();
			rewardLikability = r.ReadInt32();
			rewardReputation = r.ReadInt32();
			descripId = r.ReadInt32();
			submitDialog = r.ReadString();
			modelPath = r.ReadString();
			level = r.ReadInt32();
			deadline = r.ReadInt32();
			missionIdNo = r.ReadInt32();
			deliverTime = r.ReadInt64();
			submitTime = r.ReadInt64();
		}

		public static bool GetIsLocal(int orgId){
			if(orgId >= -1 )
				return true;
			else
				return false;
		}
		public static bool HasOrg(int orgId){
			if(orgId == -1)
				return false;
			else
				return true;
		}
		/// <summary>
		/// Local names come from the actor. For non-local orders, npcId is used as a text id.
		/// </summary>
		public static string GetNpcName(int orgId, int npcId){
			if(GetIsLocal(orgId)){
				Cyrivan.ActorNs.Actor actor
					= RensaTia.StoryHelper.GetActor(npcId, string.Empty);
				if(actor == null){
					Debug.LogError("npcId error! " + npcId);
					return string.Empty;
				}
				return actor.actorName;
			}
			else{
				return TextMgr.GetStr(npcId);
			}
		}
		/// <summary>
		/// Fills {OrgName} and {NpcName}, then the item placeholders, and appends the NPC name
		/// after a blank line. The organization name stays empty when there is no organization or
		/// its id is unknown.
		/// </summary>
		public static string GetDescription(int descripId, int orgId, int npcId, int itemId, int itemCount){
			string orgName = string.Empty;
			if(HasOrg(orgId)){
				OrganizationOrderData orgRef = OrganizationOrderData.GetRefData(orgId);
				if(orgRef == null){
					Debug.LogError("orgId error! " + orgId);
				}
				else
					orgName = TextMgr.GetStr(orgRef.nameId);
			}
			string npcName = GetNpcName(orgId, npcId);

			string result = TextMgr.GetStr(descripId);
			result = result.Replace("{OrgName}", orgName).Replace("{NpcName}", npcName);
			
			result = Conversations.ConversationUtils.ReplaceItemContent(result, itemId, itemCount);

			result = result + "\n\n" + npcName;

			return result;
		}
	}
}
