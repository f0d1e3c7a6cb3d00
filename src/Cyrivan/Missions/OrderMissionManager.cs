/*
 * Generates each day's batch of commercial order missions and moves orders from posted to running
 * to submitted or failed. On the day-begin event it builds a System.Random from the persisted
 * randSeed and sets a center level from the player's workshop reputation. GetRandomOrderMission
 * then asks GetOneLevelNpc for a weighted NPC choice, and GetOneLevelNpc asks
 * GetLevelRequirementCanDeliver for weighted requirement picks on the NPC and organization sides.
 * The three order lists belong to MissionManager, so each addition or removal here edits that
 * module's state. RunOrder and EndOrder move orders between those lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using ItemAsset;
using Fenbemex;

namespace Cyrivan.Missions
{
	[ModuleNs.ModuleRequire(new Type[]{typeof(MissionManager)})]
	public class OrderMissionManager : Cyrivan.ArchiveNs.ArchivableUpdatableModule<OrderMissionManager> {
		// Runs on the wake-up-before-archive event, so the new seed is set before the save is
		// written and is then read by the day-begin handler, which is attached to the
		// after-archive event. The ticks are truncated to int, and a Unity jitter of 0 to 9998 is
		// added.
		private void BeforeArchive(){
			randSeed = (int)DateTime.UtcNow.Ticks + UnityEngine.Random.Range(0, 9999);
		}
		
		// Handlers receive a priority value. This one acts only for
		// DayBeginEventPriority.OrderMission and ignores every other value.
		public void OnDayBegin(DayBeginEventPriority p){
			if(p != DayBeginEventPriority.OrderMission)
				return;
				
			StartDeliverOrder();
		}

		// Does nothing while startDeliver is false. A fresh Random built from randSeed means the
		// same seed and the same list state give the same orders, and nothing in this method
		// advances randSeed.
		public void StartDeliverOrder(){
			if(!startDeliver)
				return;

			System.Random random = new System.Random(randSeed);
			var missions = GetRandomOrderMission(random, GetRandomOrderCount(random),
			                                     ModuleNs.Module<GuildRanking.GuildRankingManager>.Self.GetPlayerWorkshopRepLevel());
			ModuleNs.Module<MissionManager>.Self.DeliverOrderMission(missions, random);
		}

		// Clears the mission board and delivers again with the current seed, without reseeding.
		public void TestRefreshOrder(){
			ModuleNs.Module<RensaTia.SceneItemManager>.Self.TestClearMissionBoard();
			
			StartDeliverOrder();
		}

	
		// Order mission ids come from the negative range -4000 to -2 (3999 values), which
		// GenMissionIdNo scans. The chance and weight constants below feed GetRandomOrderMission
		// and GetOneLevelNpc.
		public const int	MissionIdNo_max = -2;
		public const int	MissionIdNo_min = -4000;
		public const float 	LevelPlusChance = 0.1f;
		public const float 	WeightDownValue = 0.2f;
		public const float	OrgNeedChance = 0.5f;
		public const int 	DeliverCycleDays = 3;
		public const int 	SubmitCycleDays = 5;
		public const float	FailedPunishFactor = 0.5f;
		public const MissionGroupType OrderGroupType = MissionGroupType.CommercialOrder;
		public const int OrderCount = 4;
		public const int OrderGeneralLevelCount = 2;
		public const int MissionName = 91700001;
		public const int ReceiveNpc = -1;
		public const string PreTalk = "";
		public const int OtherSubmitNpc = 4000009;
		
		// Persisted flag. When it is false, StartDeliverOrder returns at once.
		public bool startDeliver = true;
		// Cursor for GenMissionIdNo. It is persisted, so id scanning resumes where it stopped
		// after a load.
		public int curMissionIdNo = MissionIdNo_min;
		private System.Random rand = new System.Random();
		// Seed for each day's delivery. Serialize always writes it, and Deserialize reads it back
		// only for records at or above VersionOrderMissionSeed.
		private int randSeed;

		// These return MissionManager's own list objects, so the RemoveAt and Add calls below edit
		// that module's data directly.
		public List<OrderMission> RecentDeliverOrder{
			get{return ModuleNs.Module<MissionManager>.Self.recentDeliverOrder;}
		}
		public List<OrderMission> RunningOrder{
			get{return ModuleNs.Module<MissionManager>.Self.runningOrder;}
		}
		public List<OrderMission> RecentSubmitOrder{
			get{return ModuleNs.Module<MissionManager>.Self.recentSubmitOrder;}
		}
	
		// Defaults for a new game: delivery on, id cursor at the bottom of the range, and a fresh
		// seed.
		protected override void OnInit ()
		{
			base.OnInit();
			startDeliver = true;
			curMissionIdNo = MissionIdNo_min;
			randSeed = (int)DateTime.UtcNow.Ticks + UnityEngine.Random.Range(0, 9999);
		}
		protected override void OnLoad (){
			base.OnLoad();

			// The four order tables are loaded before the handlers are attached, so they exist by
			// the time OnDayBegin can fire through these subscriptions.
			RequirementData.LoadDataBase();
			RequirementGroupData.LoadDataBase();
			NpcOrderData.LoadDataBase();
			OrganizationOrderData.LoadDataBase();
			
			ModuleNs.Module<Cyrivan.SleepModule>.Self.PlayerWakeUpBeforeArchiveEvent += BeforeArchive;
			ModuleNs.Module<Cyrivan.SleepModule>.Self.OrderedDayBeginEventAfterArchive += OnDayBegin;
		}
		// Mirrors OnLoad. It clears the tables and detaches both handlers so the released module
		// gets no further callbacks.
		protected override void OnRelease (){
			base.OnRelease();
			RequirementData.ClearData();
			RequirementGroupData.ClearData();
			NpcOrderData.ClearData();
			OrganizationOrderData.ClearData();
			
			ModuleNs.Module<Cyrivan.SleepModule>.Self.PlayerWakeUpBeforeArchiveEvent -= BeforeArchive;
			ModuleNs.Module<Cyrivan.SleepModule>.Self.OrderedDayBeginEventAfterArchive -= OnDayBegin;
		}
		
		// Field order must match Serialize. Records older than VersionOrderMissionSeed have no
		// seed, so randSeed keeps the value it already held.
		protected override void Deserialize (System.IO.BinaryReader r){
			startDeliver = r.ReadBoolean();
			curMissionIdNo = r.ReadInt32();
			if(ModuleNs.Module<MissionManager>.Self.recordVersion >= MissionConstants.VersionOrderMissionSeed)
				randSeed = r.ReadInt32();
		}
		protected override void Serialize (System.IO.BinaryWriter w){
			w.Write(startDeliver);
			w.Write(curMissionIdNo);
			w.Write(randSeed);
		}

		protected override void Update ()
		{
		}
		
		// Always returns OrderCount (4). The generator argument does not affect the count.
		private int GetRandomOrderCount(System.Random rand){
			return OrderCount;
		}
		
		// First ages out old orders, then builds up to count new ones. An iteration is skipped
		// when no NPC can take the drawn level, so the result may be shorter than count. Each new
		// order goes into RecentDeliverOrder at once, so later iterations see it when weighting
		// NPCs and choosing ids.
		private List<OrderMission> GetRandomOrderMission(System.Random rand, int count, int centerLevel){
			List<OrderMission> newOrderList = new List<OrderMission>();

			// Walks backwards so RemoveAt does not shift unvisited entries. Orders posted more
			// than 2.5 days ago are dropped and newer ones are marked DeliverOver. Example: an
			// order posted 3.0 days ago gives 3.0 > 2.5 and is removed, while one posted 2.0 days
			// ago stays as DeliverOver.
			for(int i = RecentDeliverOrder.Count - 1; i >= 0; --i){
				if((ModuleNs.Module<TimeManager>.Self.DateTime - new GameDateTime(RecentDeliverOrder[i].deliverTime)).TotalDays 
					> DeliverCycleDays - 0.5f){
					RecentDeliverOrder.RemoveAt(i);
				}
				else
					RecentDeliverOrder[i].state = OrderMissionState.DeliverOver;
			}
			// Submitted orders are kept 4.5 days, measured from their deliverTime. While kept,
			// they block repeats of the same item in CutAllCannotDeliverReq.
			for(int i = RecentSubmitOrder.Count - 1; i >= 0; --i){
				if((ModuleNs.Module<TimeManager>.Self.DateTime - new GameDateTime(RecentSubmitOrder[i].deliverTime)).TotalDays
				   > SubmitCycleDays - 0.5f){
					RecentSubmitOrder.RemoveAt(i);
				}
			}

			// Exclusion lists for this batch only: an NPC gets at most one personal order, an
			// organization at most one order, and an item appears at most once.
			List<int> deliveringNpc = new List<int>();
			List<int> deliveringOrg = new List<int>();
			List<int> deliveringReqItems = new List<int>();
			for(int i = 0; i < count; ++i){
				int newMissionLevel;
				// The first OrderGeneralLevelCount orders take a level from 1 to centerLevel. With
				// centerLevel 3 and NextDouble 0.7, floor(2.1)+1 = 3. A centerLevel of 0 gives
				// level 1.
				if(i < OrderGeneralLevelCount){
					newMissionLevel = Mathf.FloorToInt((float)rand.NextDouble() * centerLevel) + 1;
				}
				else{
					// The remaining orders sit at centerLevel, with a 10% chance of one level more
					// as long as that stays within RequirementData.MaxLevel.
					newMissionLevel = centerLevel;
					if(rand.NextDouble() < LevelPlusChance){
						if(RequirementData.MaxLevel > newMissionLevel)
							++newMissionLevel;
					}
				}
				
				OrderPickData newNpcInfo = GetOneLevelNpc(newMissionLevel, deliveringNpc, deliveringOrg, deliveringReqItems, rand);
				if(newNpcInfo == null)
					continue;

				int newIdNo = GenMissionIdNo();
				OrderMission newOrder = new OrderMission();
				newOrder.missionIdNo = newIdNo;
				newOrder.npcId = newNpcInfo.NpcId;
				newOrder.orgId = newNpcInfo.OrgId;
				newOrder.level = newMissionLevel;

				// Only the NPC side found gives a personal order, and only the organization side
				// gives an organization order. When both are found, the order is an organization
				// one with OrgNeedChance probability. GetLevelRequirementCanDeliver returns null
				// when neither side exists, so the last two branches run only when both are set.
				if(newNpcInfo.npcRdsData != null && newNpcInfo.orgRdnsData == null)
					newOrder.isPersonal = true;
				else if(newNpcInfo.npcRdsData == null && newNpcInfo.orgRdnsData != null)
					newOrder.isPersonal = false;
				else if(rand.NextDouble() < OrgNeedChance)
					newOrder.isPersonal = false;
				else
					newOrder.isPersonal = true;

				RequirementData newReqData;
				if(newOrder.isPersonal){
					newOrder.modelPath	= newNpcInfo.npcData.modelPath;
					
					newOrder.descripId	= newNpcInfo.npcRdsData.GetRandomDesc(rand);
					newOrder.submitDialog = newNpcInfo.npcRdsData.submitDialog;
					
					newReqData			= newNpcInfo.npcReqData;

					deliveringNpc.Add(newOrder.npcId);
				}
				else{
					newOrder.modelPath	= newNpcInfo.orgData.modelPath;
					
					newOrder.descripId	= newNpcInfo.orgRdnsData.GetRandomDesc(rand);
					// An orgId below -1 marks a non-local organization, matching
					// OrderMission.GetIsLocal. Its submit dialog is taken for OtherSubmitNpc
					// instead of the order's NPC.
					if(newNpcInfo.OrgId < -1)
						newOrder.submitDialog = newNpcInfo.orgRdnsData.GetNpcSubmitDialog(OtherSubmitNpc);
					else
						newOrder.submitDialog = newNpcInfo.orgRdnsData.GetNpcSubmitDialog(newNpcInfo.NpcId);

					newReqData			= newNpcInfo.orgReqData;

					deliveringOrg.Add (newOrder.orgId);
				}
				// Recorded so that no later order in this batch reuses the item.
				deliveringReqItems.Add(newReqData.itemId);

				newOrder.state		= OrderMissionState.InDeliver;
				newOrder.itemId		= newReqData.itemId;
				// Adding 1 makes the upper bound inclusive, since Random.Next excludes its
				// maximum. Example: id0 2 and id1 5 give 2 to 5.
				newOrder.itemCount	= rand.Next(newReqData.itemCount.id0, newReqData.itemCount.id1 + 1);
				newOrder.rewardGold	= rand.Next(newReqData.rewardGold.id0, newReqData.rewardGold.id1 + 1);
				newOrder.rewardExp	= rand.Next(newReqData.rewardExp.id0, newReqData.rewardExp.id1 + 1);
				newOrder.rewardLikability	= rand.Next(newReqData.rewardLikability.id0, newReqData.rewardLikability.id1 + 1);
				newOrder.rewardReputation	= rand.Next(newReqData.rewardReputation.id0, newReqData.rewardReputation.id1 + 1);
				newOrder.deadline	= newReqData.deadLine;
				// Stores game-time ticks, which the age checks at the top of this method compare
				// against.
				newOrder.deliverTime = ModuleNs.Module<TimeManager>.Self.DateTime.Ticks;

				newOrderList.Add(newOrder);

				RecentDeliverOrder.Add(newOrder);
			}

			return newOrderList;
		}
		
		// Gathers every NPC in NpcOrderData that has a usable requirement at this level and
		// returns null if there is none. NPCs already in RecentDeliverOrder, including ones picked
		// earlier in this batch, get relative weight 0.2 against 1 for the rest. Example: 2
		// weighted-down and 3 other candidates give the weighted-down group 0.4 / 3.4, about
		// 11.8%, followed by a uniform pick inside the chosen group.
		private OrderPickData GetOneLevelNpc(int level, List<int> deliveringdNpc, List<int> deliveringOrg, List<int> deliveringItemId, System.Random rand = null){
			List<OrderPickData> tempNpcInfoList = new List<OrderPickData>();
			foreach(var npcId in NpcOrderData.refDataDic.Keys){
				OrderPickData tempNpcInfo = 
					GetLevelRequirementCanDeliver(npcId, deliveringdNpc, deliveringOrg, deliveringItemId, level, rand);
				if(tempNpcInfo != null)
					tempNpcInfoList.Add(tempNpcInfo);
			}

			if(tempNpcInfoList.Count == 0)
				return null;

			// Callers here pass the seeded generator. An unseeded one is created only for a null
			// argument.
			if(rand == null){
				rand = new System.Random();
			}
				
			var weightDownNpc = tempNpcInfoList.FindAll(it=>RecentDeliverOrder.Find(iter=>iter.npcId == it.NpcId) != null);
			var weightNotDown = tempNpcInfoList.FindAll(it=>!weightDownNpc.Contains(it));

			if(weightDownNpc.Count == 0){
				return weightNotDown[rand.Next(weightNotDown.Count)];
			}
			else{
				float downSum = weightDownNpc.Count * WeightDownValue;
				float notDownSum = weightNotDown.Count;
				if(rand.NextDouble() < downSum / (downSum + notDownSum)){
					return weightDownNpc[rand.Next(weightDownNpc.Count)];
				}
				else{
					return weightNotDown[rand.Next(weightNotDown.Count)];
				}
			}
		}
		
		// Builds the NPC-side and organization-side choices for one NPC at one level. Each side
		// keeps the requirements that match level, ranking, season and weather, minus items
		// already used in this batch and those that CutAllCannotDeliverReq rejects. It then picks
		// a description entry and, inside it, a requirement by weight. Returns null when neither
		// side found a description; otherwise either side may still be null.
		private OrderPickData GetLevelRequirementCanDeliver(int npcId, List<int> deliveringNpc, List<int> deliveringOrg, List<int> deliveringReqId, int level, System.Random rand = null){
			//npc data
			if(NpcOrderData.GetRefData(npcId) == null){
				Debug.LogError("npcId error! " + npcId);
				return null;
			}
			NpcOrderData npcRef = NpcOrderData.refDataDic[npcId];

			ReqDescSubData npcReqDescData = null;
			RequirementData	npcRequirmentData = null;
			if(rand == null){
				rand = new System.Random();
			}
			// The NPC side is skipped once this NPC already has a personal order in the batch.
			if(!deliveringNpc.Contains(npcId)){
				List<ReqDescSubData> reqSubList = new List<ReqDescSubData>();
				List<List<RequirementData>> reqRddList = new List<List<RequirementData>>();
				foreach(var rds in npcRef.reqDescSubList){
					List<RequirementData> levelReqList = RequirementGroupData.GetLevelReqDataList(rds.reqGroupId, level
					                                                                              , ModuleNs.Module<GuildRanking.GuildRankingManager>.Self.GetPlayerRanking ()
					                                                                              , (int)ModuleNs.Module<TimeManager>.Self.SeasonPhase
					                                                                              , (int)ModuleNs.Module<Cyrivan.WeatherNs.WeatherModule>.Self.CurWeatherState);
					levelReqList.RemoveAll(it=>deliveringReqId.Contains(it.itemId));
					if(levelReqList.Count > 0)
						levelReqList = CutAllCannotDeliverReq(npcId, npcRef.orgId, levelReqList, true);
					if(levelReqList.Count > 0){
						reqSubList.Add(rds);
						reqRddList.Add(levelReqList);
					}
				}
				int randomCount = reqSubList.Count;
				if(randomCount > 0){
					int[] randSeq = new int[randomCount];
					List<int> randValue = new List<int>(randomCount);
					for(int i = 0; i < randomCount; ++i){
						// An entry's weight is the total weight of its remaining requirements; for
						// example, weights 3 and 2 give 5.
						int temWight = reqRddList[i].Sum(it=>it.weight);
						randValue.Add(temWight);
						randSeq[i] = i;
					}
					int choosenIndex = MathUtils.RandomWeightDistinctPick(randSeq, randValue, 1, rand).First();
					npcReqDescData = reqSubList[choosenIndex];
					List<RequirementData> choosedReqData = reqRddList[choosenIndex];
					List<int> choosedReqWieght = choosedReqData.Select(it=>it.weight).ToList();
					npcRequirmentData = MathUtils.RandomWeightDistinctPick(choosedReqData, choosedReqWieght, 1, rand).First();
				}
			}
			//org data
			OrganizationOrderData orgRef = null;
			ReqDescNpcSubData orgReqDescData = null;
			RequirementData	orgRequirmentData = null;
			// An orgId of -1 means no organization. This side is also skipped once the
			// organization already has an order in the batch.
			if(npcRef.orgId != -1 && !deliveringOrg.Contains(npcRef.orgId)){
				orgRef = OrganizationOrderData.GetRefData(npcRef.orgId);

				List<ReqDescNpcSubData> reqSubList = new List<ReqDescNpcSubData>();
				List<List<RequirementData>> reqRddList = new List<List<RequirementData>>();
				foreach(var rds in orgRef.reqDescNpcSubList){
					List<RequirementData> levelReqList = RequirementGroupData.GetLevelReqDataList(rds.reqGroupId, level, 
					                                                                              ModuleNs.Module<GuildRanking.GuildRankingManager>.Self.GetPlayerRanking ()
					                                                                              ,(int)ModuleNs.Module<TimeManager>.Self.SeasonPhase
					                                                                              , (int)ModuleNs.Module<Cyrivan.WeatherNs.WeatherModule>.Self.CurWeatherState);
					levelReqList.RemoveAll(it=>deliveringReqId.Contains(it.itemId));
					if(levelReqList.Count > 0)
						levelReqList = CutAllCannotDeliverReq(npcId, npcRef.orgId, levelReqList, false);
					if(levelReqList.Count > 0){
						reqSubList.Add(rds);
						reqRddList.Add(levelReqList);
					}
				}
				int randomCount = reqSubList.Count;
				if(randomCount > 0){
					int[] randSeq = new int[randomCount];
					List<int> randValue = new List<int>(randomCount);
					for(int i = 0; i < randomCount; ++i){
						int temWight = reqRddList[i].Sum(it=>it.weight);
						randValue.Add(temWight);
						randSeq[i] = i;
					}
					int choosenIndex = MathUtils.RandomWeightDistinctPick(randSeq, randValue, 1, rand).First();
					orgReqDescData = reqSubList[choosenIndex];
					List<RequirementData> choosedReqData = reqRddList[choosenIndex];
					List<int> choosedReqWieght = choosedReqData.Select(it=>it.weight).ToList();
					orgRequirmentData = MathUtils.RandomWeightDistinctPick(choosedReqData, choosedReqWieght, 1, rand).First();
				}
			}
			if(npcReqDescData == null && orgReqDescData == null)
				return null;
			else
				return new OrderPickData(npcRef, npcReqDescData, npcRequirmentData, orgRef, orgReqDescData, orgRequirmentData);
		}

		// Drops requirements whose item would repeat an order in the posted, running or recently
		// submitted lists. The personal checks match by NPC in all three lists. The organization
		// check matches posted orders by orgId and running and submitted ones by npcId, counting
		// only non-personal orders.
		private List<RequirementData> CutAllCannotDeliverReq(int npcId, int orgId, List<RequirementData> reqDataList, bool isPersonal){
			if(isPersonal){
				reqDataList = reqDataList.FindAll(it=>RecentDeliverOrder.Find(iter=>iter.itemId == it.itemId && iter.npcId == npcId) == null
				                                  && RunningOrder.Find(iter=>iter.itemId == it.itemId && iter.npcId == npcId) == null
				                                  && RecentSubmitOrder.Find(iter=>iter.itemId == it.itemId && iter.npcId == npcId) == null);
			}
			else{
				reqDataList = reqDataList.FindAll(it=>RecentDeliverOrder.Find(iter=>iter.itemId == it.itemId && iter.orgId == orgId && !iter.isPersonal) == null
				                                  && RunningOrder.Find(iter=>iter.itemId == it.itemId && iter.npcId == npcId && !iter.isPersonal) == null
				                                  && RecentSubmitOrder.Find(iter=>iter.itemId == it.itemId && iter.npcId == npcId && !iter.isPersonal) == null);
			}
			
			return reqDataList;
		}

		// Returns the first id from the cursor up to -2 that no posted, running or submitted order
		// uses, and leaves the cursor on it. The caller adds the order to RecentDeliverOrder
		// straight away, so the next call skips that id.
		private int GenMissionIdNo(){
			while(curMissionIdNo <= MissionIdNo_max){
				if(RecentDeliverOrder.Find(it=>it.missionIdNo == curMissionIdNo) == null
				   && RunningOrder.Find(it=>it.missionIdNo == curMissionIdNo) == null
				   && RecentSubmitOrder.Find(it=>it.missionIdNo == curMissionIdNo) == null)
					return curMissionIdNo;
				++curMissionIdNo;
			}
			// Wraps to -4000 and scans the whole range once more. If all 3999 ids are taken, it
			// logs an error and returns -4000.
			curMissionIdNo = MissionIdNo_min;
			while(curMissionIdNo <= MissionIdNo_max){
				if(RecentDeliverOrder.Find(it=>it.missionIdNo == curMissionIdNo) == null
				   && RunningOrder.Find(it=>it.missionIdNo == curMissionIdNo) == null
				   && RecentSubmitOrder.Find(it=>it.missionIdNo == curMissionIdNo) == null)
					return curMissionIdNo;
				++curMissionIdNo;
			}
			
			Debug.LogError("no empty mission Id!");
			return MissionIdNo_min;
		}

		// Orders not in RecentDeliverOrder fall back to the generic commerce board model path.
		public string GetModelPath(int missionId){
			var recentMission = RecentDeliverOrder.Find(it=>it.missionIdNo == missionId);
			if(recentMission != null)
				return recentMission.modelPath;
			else
				return "Mission/boardPaper/BoardPaper_commerce";
		}
		public OrderMission GetOrderMission(int instanceId){
			return ModuleNs.Module<MissionManager>.Self.GetOrderMission(instanceId);
		}
		// Accepting adds the same object to RunningOrder. It also stays in RecentDeliverOrder
		// until it is aged out.
		public void RunOrder(int instanceId){
			var mission = RecentDeliverOrder.Find(it=>it.missionIdNo== instanceId);

			if(mission != null)
				RunningOrder.Add(mission);
		}
		// Only orders found in RunningOrder are handled, and each is removed from it whatever the
		// result.
		public void EndOrder(int instanceId, MissionEndResult result){
			var mission = RunningOrder.Find(it=>it.missionIdNo== instanceId);

			if(mission != null){
				if(result == MissionEndResult.Accomplished){
					mission.submitTime = ModuleNs.Module<TimeManager>.Self.DateTime.Ticks;
					RecentSubmitOrder.Add(mission);
				}
				else if(result == MissionEndResult.Failed || result == MissionEndResult.GiveUp){
					if(mission.LikabilityNpc > 0){
						ModuleNs.Module<FavorSystemNs.FavorManager>.Self.GainFavorValue(mission.LikabilityNpc
							                                            , -Mathf.FloorToInt(mission.rewardLikability * FailedPunishFactor), true);
					}
					ModuleNs.Module<GuildRanking.GuildRankingManager>.Self
						.AddPlayerReputation(-Mathf.FloorToInt(mission.rewardReputation * FailedPunishFactor), true);
				}
				
				RunningOrder.Remove(mission);
			}
		}

		// Returns an empty string when MissionManager has no order with this instance id.
		public string GetOrderMissionDescription(int instanceId, int chooseIndex){
			var mission = GetOrderMission(instanceId);
			if(mission != null)
				return mission.Description;
			else
				return string.Empty;
		}
	}
}
