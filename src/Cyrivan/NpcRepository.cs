/*
 * Reads NPC definitions from the NpcRepository table and date dialog rows from Date_Dialog. It
 * answers per-NPC lookups and returns a sentinel (0, -1, null or empty string) when an id is
 * absent. CreateNpc turns a definition into an Actor through ActorMgr and places it at a given
 * position and rotation. Two gates decide interactions. CanDoInteract combines the row's Interact
 * bit mask with relationship, date, marriage and location checks. IsEnabledInteract applies
 * player-side conditions and a jealousy flag. The GetTalk methods reach an NPC's dialog row
 * through its talkId and pick a random entry from the date or play array.
 */
using UnityEngine;
using System.Collections.Generic;
using Cyrivan.ActorNs;
using Cyrivan.ModuleNs;
using Cyrivan.ScenarioNs;
using Fenbemex;
using Cyrivan.ScenarioInfo;
using Cyrivan.FavorSystemNs;
using Cyrivan.NpcInstanceNs;
using Cyrivan.PKSystemNs;
using Cyrivan.NminiGamesNs;
using Cyrivan.NpcTalkNs;
using Cyrivan.EG;
using Cyrivan.MG;
using Cyrivan.Festival.SnowBallFight;
using Cyrivan.HomeNs;
using Cyrivan.ArchiveNs;

namespace Cyrivan
{
	namespace NpcRepositoryNs
	{
		[ModuleRequire(typeof(TimeManager))]
		public class NpcRepository : Module<NpcRepository> {
			/// <summary>
			/// Rows are parsed in OnLoad. Each lookup below is a linear Find on id, so with
			/// duplicate ids the first row is the one returned.
			/// </summary>
			List<NpcData> mNpcInstanceDatas;

			/// <summary>
			/// Date_Dialog rows, matched on talkId, which each NpcData row names.
			/// </summary>
			List<NpcTalkData> mNpcInstanceTalkDatas;

			public NpcRepository()
			{

			}

			/// <summary>
			/// The getter hands out the field itself, so any change a caller makes to the list is
			/// seen by every lookup here.
			/// </summary>
			public List<NpcData> NpcInstanceDatas
			{
				get { return mNpcInstanceDatas; }
			}
			
			/// <summary>
			/// Creates the npc.
			/// </summary>
			/// <returns>The npc.</returns>
			/// <param name="instanceId">Instance identifier.</param>
			public Actor CreateNpc(int instanceId)
			{
				// Places the NPC in the current scenario at zero position and zero rotation.
				string name = Module<ScenarioModule>.Self.CurrentScenarioName;
				return CreateNpc(name, instanceId, Vector3.zero, Vector3.zero);
			}

			public Actor CreateNpc(string scene, int instanceId, Vector3 pos, Vector3 rot)
			{
				NpcData instance = GetNpcData(instanceId);
				if (instance != null)
				{
					// Both the row id and its actorId go to ActorMgr. The other overload of
					// GetNpcIDs returns actorId values, not ids.
					Actor actor = Module<ActorMgr>.Self.CreateActor(instance.id, instance.actorId, scene, true);
					actor.gamePos = pos;
					// rot holds Euler angles in degrees. For example, (0, 90, 0) becomes a quarter
					// turn about the Y axis.
					actor.gameRot = Quaternion.Euler(rot);
					actor.factionId = instance.factionId;
					actor.SetVoiceLineId(instance.voiceLineId);
					return actor;
				}
				return null;
			}

			public NpcData GetNpcData(int npcID)
			{
				return mNpcInstanceDatas.Find(delegate(NpcData n) { return n.id == npcID; });
			}

			/// <summary>
			/// Returns 0 when no row has this id.
			/// </summary>
			public int GetNpcStoreId(int npcID)
			{
				NpcData instance = mNpcInstanceDatas.Find(delegate(NpcData n) { return n.id == npcID; });
				if (instance == null)
				{
					return 0;
				}
				return instance.storeId;
			}

			public int GetNpcVoiceLineId(int npcID)
			{
				NpcData instance = mNpcInstanceDatas.Find(delegate(NpcData n) { return n.id == npcID; });
				if (instance == null)
				{
					return 0;
				}
				return instance.voiceLineId;
			}

			/// <summary>
			/// Returns null when no dialog row has this talkId.
			/// </summary>
			public NpcTalkData GetNpcTalkData(int talkID)
			{
				return mNpcInstanceTalkDatas.Find(delegate(NpcTalkData n) { return n.talkId == talkID; });
			}

			/// <summary>
			/// Two steps: NPC id to NpcData.talkId, then talkId to the Date_Dialog row. Returns
			/// null if either step misses.
			/// </summary>
			public NpcTalkData GetNpcTalkDataByNpcID(int npcID)
			{
				NpcData instance = mNpcInstanceDatas.Find(delegate(NpcData n) { return n.id == npcID; });
				if(instance != null)
                {
					return GetNpcTalkData(instance.talkId);
				}
				return null;
			}

			/// <summary>
			/// The name comes from TextMgr through nameID. An unknown id gives string.Empty.
			/// </summary>
			public string GetNpcName(int npcID)
			{
				NpcData instance = mNpcInstanceDatas.Find(delegate(NpcData n) { return n.id == npcID; });
				if(instance != null)
				{
					return TextMgr.GetStr (instance.nameID);
				}

				return string.Empty;
			}

			/// <summary>
			/// Returns -1 when no row matches.
			/// </summary>
			public int GetDateGroupID(int npcID)
			{
				NpcData instance = mNpcInstanceDatas.Find(delegate(NpcData n) { return n.id == npcID; });
				if(instance != null)
				{
					return instance.date_grpID;
				}
				return -1;
			}

			public string GetDateTime(int npcID)
			{
				NpcData instance = mNpcInstanceDatas.Find(delegate(NpcData n) { return n.id == npcID; });
				if(instance != null)
				{
					return instance.date_time;
				}
				return string.Empty;
			}

			/// <summary>
			/// Both out values start as default GameTimeSpan and stay that way when the id is
			/// unknown or index is outside the list of windows.
			/// </summary>
			public bool GetTimer(int npcID, int index, out GameTimeSpan begin, out GameTimeSpan finish)
			{
				begin = new GameTimeSpan();
				finish = new GameTimeSpan();
				NpcData instance = mNpcInstanceDatas.Find(delegate(NpcData n) { return n.id == npcID; });
				if(instance != null)
				{
					// date_time holds windows separated by ';', each written as begin-end. For
					// example, "8:00:00-10:00:00;14:00:00-16:00:00" with index 1 gives begin
					// 14:00:00 and finish 16:00:00.
					string[] timers = TextHelper.ParseStringArray(instance.date_time, ';');
					if(index >= 0 && index < timers.Length)
					{
						string[] times = TextHelper.ParseStringArray(timers[index], '-');
						begin = GameTimeSpanParser.ParseHourMinuteSecod(times[0], ':');
						finish = GameTimeSpanParser.ParseHourMinuteSecod(times[1], ':');
					}
				}
				return false;
			}

			/// <summary>
			/// Mini-game ids use -1 as the "no row" value.
			/// </summary>
			public int GetTeeterGameId(int npcId)
			{
				NpcData instance = mNpcInstanceDatas.Find(delegate(NpcData n) { return n.id == npcId; });
				if(instance != null)
				{
					return instance.TeeterGame_ID;
				}

				return -1;
			}

			public int GetDrawLineGameId(int npcId)
			{
				NpcData instance = mNpcInstanceDatas.Find(delegate(NpcData n) { return n.id == npcId; });
				if(instance != null)
				{
					return instance.TeeterGame_ID;
				}

				return -1;
			}

			/// <summary>
			/// Returns NpcData's own GetSayHiId, or -1 for an unknown id.
			/// </summary>
			public int GetSayHiId(int npcId)
			{
				NpcData instance = mNpcInstanceDatas.Find(delegate(NpcData n) { return n.id == npcId; });
				if(instance != null)
				{
					return instance.GetSayHiId();
				}
				return -1;
			}

			/// <summary>
			/// Returns NpcData.GetSayByeHiId, or -1 for an unknown id.
			/// </summary>
			public int GetSayByeId(int npcId)
			{
				NpcData instance = mNpcInstanceDatas.Find(delegate(NpcData n) { return n.id == npcId; });
				if(instance != null)
				{
					return instance.GetSayByeHiId();
				}
				return -1;
			}

			/// <summary>
			/// Returns string.Empty when no row matches.
			/// </summary>
			public string GetAudioLip(int npcId)
			{
				NpcData instance = mNpcInstanceDatas.Find(delegate(NpcData n) { return n.id == npcId; });
				if(instance != null)
				{
					return instance.AudioLip;
				}
				return string.Empty;
			}

			public int GetSwingId(int npcId)
			{
				NpcData instance = mNpcInstanceDatas.Find(delegate(NpcData n) { return n.id == npcId; });
				if(instance != null)
				{
					return instance.SwingGame_ID;
				}

				return -1;
			}

			/// <summary>
			/// Returns the row's ConstellationGame_ID, or -1 when no row matches.
			/// </summary>
			public int ConstellationId(int npcId)
			{
				NpcData instance = mNpcInstanceDatas.Find(delegate(NpcData n) { return n.id == npcId; });
				if(instance != null)
				{
					return instance.ConstellationGame_ID;
				}

				return -1;
			}

			/// <summary>
			/// Returns actorId values, not row ids, for every row the predicate accepts. predicate
			/// is called on each row, so it must not be null.
			/// </summary>
			public List<int> GetNpcIDs(System.Predicate<NpcData> predicate)
			{
				List<int> ret = new List<int>();
				for (int i = 0; i < mNpcInstanceDatas.Count; i++)
				{
					if (predicate(mNpcInstanceDatas[i]))
						ret.Add(mNpcInstanceDatas [i].actorId);
				}
				return ret;
			}

			/// <summary>
			/// Returns row ids, not actorIds. The break after the first matching tag adds each NPC
			/// at most once. Null rows and rows with no tag array are skipped. Tags are compared
			/// with ordinary string equality.
			/// </summary>
			public List<int> GetNpcIDsForFestivalTag(string tag)
			{
				List<int> ret = new List<int>();
                for (int i = 0; i < mNpcInstanceDatas.Count; i++)
                {
                    if (mNpcInstanceDatas[i] != null && mNpcInstanceDatas[i].FestivalTag != null)
                    {
                        for (int j = 0; j < mNpcInstanceDatas[i].FestivalTag.Length; j++)
                        {
                            if (mNpcInstanceDatas[i].FestivalTag[j] == tag)
                            {
                                ret.Add(mNpcInstanceDatas[i].id);
                                break;
                            }
                        }
                    }
                }

				return ret;
			}

			/// <summary>
			/// Every row's Parse runs here, right after the read and before any lookup uses the
			/// rows.
			/// </summary>
			protected override void OnLoad()
			{
				base.OnLoad();
				mNpcInstanceDatas = DbReader.Read<NpcData>(LocalDb.cur.ReadFullTable("NpcRepository"), 20);
				for(int i = 0; i < mNpcInstanceDatas.Count; i++)
				{
					NpcData item = mNpcInstanceDatas[i];
					item.Parse();
				}
				mNpcInstanceTalkDatas = DbReader.Read<NpcTalkData>(LocalDb.cur.ReadFullTable("Date_Dialog"), 20);
			}

			/// <summary>
			/// Resolves the id through ActorMgr. If no actor is spawned for it, logs an error and
			/// returns false.
			/// </summary>
			public bool CanDoInteract(int npcID, InteractType type)
			{
				Actor npc = Module<ActorMgr>.Self.Get(npcID);
				if (npc == null)
				{
					Debug.LogError("找不到ActorID在Actor表中: " + npcID);
					return false;
				}

				return CanDoInteract(npc, type);
			}

			/// <summary>
			/// 用于判断能否与NPC交互的函数, 让不同的交互状态区分开.
			/// 
			/// </summary>
			/// <param name="actor">NPC实体.</param>
			/// <param name="type">Type.</param>
			public bool CanDoInteract(Actor actor, InteractType type)
			{
				// Each case tests exactly one flag. A combined value such as Talk|GiveGift has
				// more than one bit set, so it throws NotSupportedException instead of returning.
				if (!Mathf.IsPowerOfTwo((int)type))
				{
					throw new System.NotSupportedException("Can`t support contain the multiple value enum argument! value:"+(int)type);
				}
				// The table row is looked up by the actor's id.
				NpcData instance = Module<NpcRepository>.Self.GetNpcData(actor.id);
				switch (type)
				{
					case InteractType.Talk:
					{
						bool canInteract = true;
						// Common pattern: the flag must be set in the row's Interact mask, and
						// each later &= adds a condition that must also hold.
						canInteract &= (instance.Interact & InteractType.Talk) == InteractType.Talk;
						return canInteract;
					}
					case InteractType.GiveGift:
					{
						bool canInteract = true;
						canInteract &= (instance.Interact & InteractType.GiveGift) == InteractType.GiveGift;
						return canInteract;
					}
					case InteractType.ResetAbility:
					{
						bool canInteract = true;
						canInteract &= (instance.Interact & InteractType.ResetAbility) == InteractType.ResetAbility;
						
						// The scene name is checked only when the mask flag is set; ResetAbility
						// is allowed only in "clinic".
						if (canInteract)
							canInteract = actor.SceneName == "clinic";
						return canInteract;
					}
					case InteractType.PK:
					{
						bool canInteract = true;
						canInteract &= (instance.Interact & InteractType.PK) == InteractType.PK;
						return canInteract;
					}

					case InteractType.Engagement:
					{
						bool canInteract = true;
						canInteract &= (instance.Interact & InteractType.Engagement) == InteractType.Engagement;
						// Engagement needs the mask flag, the favor-level CanDate check and
						// EGMgr.CanEngagement, all three.
						canInteract &= FavorRelationshipUtil.CanDate(actor.id);
						canInteract &= Module<Cyrivan.EG.EGMgr>.Self.CanEngagement(actor.id);
						return canInteract;
					}
					case InteractType.Marry:
					{
                        bool canInteract = true;
                        canInteract &= (instance.Interact & InteractType.Marry) == InteractType.Marry;
						return canInteract;
					}
					case InteractType.Gobang:
					{
						bool canInteract = true;
						canInteract &= (instance.Interact & InteractType.Gobang) == InteractType.Gobang;
						if (canInteract)
						{
							PMSphere s = Module<PMInfoMgr>.Self.GetInfo<PMSphere>("Chest5");	//桌子碰撞区
							// The position used is the actor's transform, so the NPC must be
							// standing inside that sphere.
							canInteract &= s.IsInArea(actor.transform.position);
						}
						return canInteract;
					}
					case InteractType.SynthesisUpgrade:
					{
						bool canInteract = true;
						canInteract &= (instance.Interact & InteractType.SynthesisUpgrade) == InteractType.SynthesisUpgrade;
						return canInteract;
					}
					case InteractType.Research:
					{
						bool canInteract = true;
						canInteract &= (instance.Interact & InteractType.Research) == InteractType.Research;
						
						if (canInteract)
							canInteract = actor.SceneName == "science";
						return canInteract;
					}
					case InteractType.EngagementStart:
					{
						bool canInteract = true;
						canInteract &= (instance.Interact & InteractType.EngagementStart) == InteractType.EngagementStart;
						canInteract &= Module<EGMgr>.Self.CanEngagementStart(actor.id);
						// EngagementStart and EngagementEnd need IsDate to be true. PlayStart and
						// PlayEnd use the same EGMgr start and end checks but need IsDate to be
						// false, so one outing is split by whether it is a date.
						canInteract &= Module<EGMgr>.Self.IsDate(actor.id);
						return canInteract;
					}
					case InteractType.EngagementEnd:
					{
						bool canInteract = true;
						canInteract &= (instance.Interact & InteractType.EngagementEnd) == InteractType.EngagementEnd;
						canInteract &= Module<EGMgr>.Self.CanEngagementEnd(actor.id);
						canInteract &= Module<EGMgr>.Self.IsDate(actor.id);
						return canInteract;
					}
					case InteractType.Play:
					{
						bool canInteract = true;
						canInteract &= (instance.Interact & InteractType.Play) == InteractType.Play;
						// Play needs CanPlayOrDate while CanDate is false. An NPC at date level is
						// offered Engagement instead.
						canInteract &= (FavorRelationshipUtil.CanPlayOrDate(actor.id) && !FavorRelationshipUtil.CanDate(actor.id));
						canInteract &= Module<EGMgr>.Self.CanEngagement(actor.id);
						return canInteract;
					}
					case InteractType.PlayStart:
					{
						bool canInteract = true;
						canInteract &= (instance.Interact & InteractType.PlayStart) == InteractType.PlayStart;
						canInteract &= Module<EGMgr>.Self.CanEngagementStart(actor.id);
						canInteract &= !Module<EGMgr>.Self.IsDate(actor.id);
						return canInteract;
					}
					case InteractType.PlayEnd:
					{
						bool canInteract = true;
						canInteract &= (instance.Interact & InteractType.PlayEnd) == InteractType.PlayEnd;
						canInteract &= Module<EGMgr>.Self.CanEngagementEnd(actor.id);
						canInteract &= !Module<EGMgr>.Self.IsDate(actor.id);
						return canInteract;
					}
					case InteractType.Confession:
					{
						bool canInteract = true;
						canInteract &= (instance.Interact & InteractType.Confession) == InteractType.Confession;
						// Confession depends on the mask and FavorRelationshipUtil.CanExpress.
						canInteract &= FavorRelationshipUtil.CanExpress(actor.id);
						return canInteract;
					}
					case InteractType.Marriage:
					{
						bool canInteract = true;
						canInteract &= (instance.Interact & InteractType.Marriage) == InteractType.Marriage;
						// Marriage adds MGMgr.CanMarriage to the mask check.
						canInteract &= Module<MGMgr>.Self.CanMarriage(actor.id);
						return canInteract;
					}
					case InteractType.CaiQuan:
					{
						bool canInteract = true;
						canInteract &= (instance.Interact & InteractType.CaiQuan) == InteractType.CaiQuan;
						return canInteract;
					}
					case InteractType.SnowBallFight:
					{
						bool canInteract = true;
						canInteract &= (instance.Interact & InteractType.SnowBallFight) == InteractType.SnowBallFight;
						// If no SnowBallMgr instance exists, the result is false.
						canInteract &= SnowBallMgr.Instance!=null && SnowBallMgr.Instance.CanDo();
						return canInteract;
					}
					case InteractType.BreakUp:
					{
						bool canInteract = true;
						canInteract &= (instance.Interact & InteractType.BreakUp) == InteractType.BreakUp;
						// BreakUp is possible only while the favor relationship type is Lover.
						canInteract &= Module<FavorManager>.Self.GetFavorObject(actor.id).RelationshipType == FavorRelationshipType.Lover;
						return canInteract;
					}
					case InteractType.Fetch:
					{
						bool canInteract = true;
						// Fetch ignores the Interact mask and depends only on whether the actor
						// holds an item.
						canInteract &= actor.HasItem();
						return canInteract;
					}
					// Any flag with no case here, such as Mora, gives false.
					default: return false;
				}
			}

			/// <summary>
			/// Same actor lookup and error log as CanDoInteract(int, InteractType).
			/// </summary>
			public bool IsEnabledInteract(int npcID, InteractType type)
			{
				Actor npc = Module<ActorMgr>.Self.Get(npcID);
				if (npc == null)
				{
					Debug.LogError("找不到ActorID在Actor表中: " + npcID);
					return false;
				}
				
				return IsEnabledInteract(npc, type);
			}

			/// <summary>
			/// 用于判断能否与NPC交互的函数, 让不同的交互状态区分开.
			/// 
			/// </summary>
			/// <param name="actor">NPC实体.</param>
			/// <param name="type">Type.</param>
			public bool IsEnabledInteract(Actor actor, InteractType type)
			{
				if (!Mathf.IsPowerOfTwo((int)type))
				{
					throw new System.NotSupportedException("Can`t support contain the multiple value enum argument! value:"+(int)type);
				}
				// Jealousy is read once, before the switch, as the Jealous flag from this NPC
				// toward the player's actor.
				bool isJealous = Module<NpcRelationModule>.Self.ContainsFlag(actor.id, Module<Player>.Self.actor.id, NpcRelationModule.RelationMask.Jealous);
				switch (type)
				{
					// Talk, Research, ResetAbility, SnowBallFight, BreakUp and Fetch return true
					// whether or not the NPC is jealous.
					case InteractType.Talk:
						return true;
					case InteractType.GiveGift:
						// Gift giving needs the player's daily allowance for this actor and no
						// jealousy.
						return Module<Player>.Self.TodayCanGiveGift(actor) && isJealous == false;
					case InteractType.PK:
						return Module<PKSystem>.Self.DetectPKCondition(actor) && isJealous == false;
					case InteractType.Engagement:
						return (!isJealous) && Module<Player>.Self.CanEngagement(actor.id);
					case InteractType.EngagementStart:
						return (!isJealous) && Module<Player>.Self.CanEngagement(actor.id);
					case InteractType.EngagementEnd:
						return (!isJealous);
					case InteractType.Marry:
						return (!isJealous);
					case InteractType.Gobang:
						return (!isJealous);
					case InteractType.SynthesisUpgrade:
						return (!isJealous);
					case InteractType.Research:
						return true;
					case InteractType.ResetAbility:
						return true;
					case InteractType.Play:
						return (!isJealous) && Module<Player>.Self.CanEngagement(actor.id);
					case InteractType.PlayStart:
						return (!isJealous) && Module<Player>.Self.CanEngagement(actor.id);
					case InteractType.PlayEnd:
						return (!isJealous);
					case InteractType.CaiQuan:
						return Module<CaiQuanMiniGameModule>.Self.CheckCanDo(actor.id) && isJealous == false;
					case InteractType.Confession:
                        // Confession and Marriage are also blocked while EGMgr reports that a date
                        // has started.
                        return Module<Player>.Self.CanExpress(actor.id) && (!isJealous) && (!Module<EGMgr>.Self.IsDateStart());
					case InteractType.Marriage:
                        return Module<MGMgr>.Self.CanMarriageEnable(actor.id) && (!isJealous) && (!Module<EGMgr>.Self.IsDateStart());
					// Mora is enabled whenever the NPC is not jealous.
					case InteractType.Mora:
						return isJealous == false;
                    case InteractType.SnowBallFight:
						return true;
					case InteractType.BreakUp:
						return true;
					case InteractType.Fetch:
						return true;
					default: return false;
				}
			}

			/// <summary>
			/// Like every GetTalk string method, this returns string.Empty when the NPC or its
			/// dialog row is missing.
			/// </summary>
			public string GetTalkConfessAccept(int npcId)
			{
				NpcTalkData data = GetNpcTalkDataByNpcID(npcId);
				if (data != null)
				{
					return data.confessAccept;
				}
				return string.Empty;
			}

			public string GetTalkConfessRefuse(int npcId)
			{
				NpcTalkData data = GetNpcTalkDataByNpcID(npcId);
				if (data != null)
				{
					return data.confessRefuse;
				}
				return string.Empty;
			}

			public string GetTalkConfessLackItem(int npcId)
			{
				NpcTalkData data = GetNpcTalkDataByNpcID(npcId);
				if (data != null)
				{
					return data.confessLackItem;
				}
				return string.Empty;
			}

			public string GetTalkProposeAccept(int npcId)
			{
				NpcTalkData data = GetNpcTalkDataByNpcID(npcId);
				if (data != null)
				{
					return data.proposeAccept;
				}
				return string.Empty;
			}

			public string GetTalkProposeRefuse(int npcId)
			{
				NpcTalkData data = GetNpcTalkDataByNpcID(npcId);
				if (data != null)
				{
					return data.proposeRefuse;
				}
				return string.Empty;
			}

			public string GetTalkProposeLackItem(int npcId)
			{
				NpcTalkData data = GetNpcTalkDataByNpcID(npcId);
				if (data != null)
				{
					return data.proposeLackItem;
				}
				return string.Empty;
			}

			/// <summary>
			/// Returns the breakUp line, or string.Empty when there is no dialog row.
			/// </summary>
			public string GetTalkBreakUp(int npcId)
			{
				NpcTalkData data = GetNpcTalkDataByNpcID(npcId);
				if(data != null)
				{
					return data.breakUp;
				}
				return string.Empty;
			}

			public int GetTalkPlayStart(int npcId, bool isDate)
			{
				NpcTalkData data = GetNpcTalkDataByNpcID(npcId);
				if (data != null)
				{
					// isDate chooses the date array; otherwise the play array is used.
					if(isDate)
					{
						// The int overload of Random.Range excludes its upper bound. For example,
						// an array of length 3 gives index 0, 1 or 2 with equal chance.
						return data.dateStart[Random.Range(0, data.dateStart.Length)];
					}
					else{
						return data.playStart[Random.Range(0, data.playStart.Length)];
					}
				}
				// 0 is returned when the NPC or its dialog row is missing. Each int GetTalk method
				// below works the same way.
				return 0;
			}


			/// <summary>
			/// Picks a missed-contract line at random from the date or play array.
			/// </summary>
			public int GetTalkPlayMissedContract(int npcId, bool isDate)
			{
				NpcTalkData data = GetNpcTalkDataByNpcID(npcId);
				if (data != null)
				{
					if(isDate)
					{
						return data.dateMissedContract[Random.Range(0, data.dateMissedContract.Length)];
					}
					else{
						return data.playMissedContract[Random.Range(0, data.playMissedContract.Length)];
					}
				}
				return 0;
			}

			/// <summary>
			/// The happy and unhappy give-up variants differ only in which pair of arrays they
			/// read.
			/// </summary>
			public int GetTalkPlayGiveUpHappy(int npcId, bool isDate)
			{
				NpcTalkData data = GetNpcTalkDataByNpcID(npcId);
				if (data != null)
				{
					if(isDate)
					{
						return data.dateGiveUpHappy[Random.Range(0, data.dateGiveUpHappy.Length)];
					}
					else{
						return data.playGiveUpHappy[Random.Range(0, data.playGiveUpHappy.Length)];
					}
				}
				return 0;
			}

			public int GetTalkPlayGiveUpUnHappy(int npcId, bool isDate)
			{
				NpcTalkData data = GetNpcTalkDataByNpcID(npcId);
				if (data != null)
				{
					if(isDate)
					{
						return data.dateGiveUpUnHappy[Random.Range(0, data.dateGiveUpUnHappy.Length)];
					}
					else{
						return data.playGiveUpUnHappy[Random.Range(0, data.playGiveUpUnHappy.Length)];
					}
				}
				return 0;
			}

			/// <summary>
			/// Picks a random action value from the happy date or play array.
			/// </summary>
			public int GetTalkPlayActionValueHappy(int npcId, bool isDate)
			{
				NpcTalkData data = GetNpcTalkDataByNpcID(npcId);
				if (data != null)
				{
					if(isDate)
					{
						return data.dateActionValueHappy[Random.Range(0, data.dateActionValueHappy.Length)];
					}
					else{
						return data.playActionValueHappy[Random.Range(0, data.playActionValueHappy.Length)];
					}
				}
				return 0;
			}

			public int GetTalkPlayActionValueUnHappy(int npcId, bool isDate)
			{
				NpcTalkData data = GetNpcTalkDataByNpcID(npcId);
				if (data != null)
				{
					if(isDate)
					{
						return data.dateActionValueUnHappy[Random.Range(0, data.dateActionValueUnHappy.Length)];
					}
					else{
						return data.playActionValueUnHappy[Random.Range(0, data.playActionValueUnHappy.Length)];
					}
				}
				return 0;
			}

			/// <summary>
			/// The timeout variants follow the same date/play random pick.
			/// </summary>
			public int GetTalkPlayTimeOutHappy(int npcId, bool isDate)
			{
				NpcTalkData data = GetNpcTalkDataByNpcID(npcId);
				if (data != null)
				{
					if(isDate)
					{
						return data.dateTimeOutHappy[Random.Range(0, data.dateTimeOutHappy.Length)];
					}
					else{
						return data.playTimeOutHappy[Random.Range(0, data.playTimeOutHappy.Length)];
					}
				}
				return 0;
			}

			public int GetTalkPlayTimeOutUnHappy(int npcId, bool isDate)
			{
				NpcTalkData data = GetNpcTalkDataByNpcID(npcId);
				if (data != null)
				{
					if(isDate)
					{
						return data.dateTimeOutUnHappy[Random.Range(0, data.dateTimeOutUnHappy.Length)];
					}
					else{
						return data.playTimeOutUnHappy[Random.Range(0, data.playTimeOutUnHappy.Length)];
					}
				}
				return 0;
			}

			/// <summary>
			/// Mood values use the same random choice. With a one-element array, the result is
			/// always that element.
			/// </summary>
			public int GetTalkPlayMoodValue(int npcId, bool isDate)
			{
				NpcTalkData data = GetNpcTalkDataByNpcID(npcId);
				if (data != null)
				{
					if(isDate)
					{
						return data.dateMoodValue[Random.Range(0, data.dateMoodValue.Length)];
					}
					else{
						return data.playMoodValue[Random.Range(0, data.playMoodValue.Length)];
					}

				}
				return 0;
			}

			public int GetTalkPlayInterrupt(int npcId, bool isDate)
			{
				NpcTalkData data = GetNpcTalkDataByNpcID(npcId);
				if (data != null)
				{
					if(isDate)
					{
						return data.dateInterrupt[Random.Range(0, data.dateInterrupt.Length)];
					}
					else{
						return data.playInterrupt[Random.Range(0, data.playInterrupt.Length)];
					}
				}
				return 0;
			}

			/// <summary>
			/// Picks a jealousy line from dateJealous or playJealous, chosen by isDate.
			/// </summary>
			public int GetTalkPlayJealous(int npcId, bool isDate)
			{
				NpcTalkData data = GetNpcTalkDataByNpcID(npcId);
				if (data != null)
				{
					if(isDate)
					{
						return data.dateJealous[Random.Range(0, data.dateJealous.Length)];
					}
					else{
						return data.playJealous[Random.Range(0, data.playJealous.Length)];
					}
				}
				return 0;
			}
		}

	}
}
