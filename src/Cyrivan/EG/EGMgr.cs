/*
 * Runs one dating engagement at a time between the player and a villager. EGMgr checks eligibility
 * from favor data, then walks the player through dialog choices of date project and time. It holds
 * the resulting EGDate and polls it every frame for reasons to stop. Cancelling takes two steps:
 * CancelEngagement only records a stop type, and the next Update passes it to OnCancelEngagement,
 * which shows tips and farewell dialog and then drops the date. Scene triggers ask EGMgr whether
 * an event may start, some events launch a mini game through EngagementGameManager whose score
 * feeds back into mood, and the active date plus the weekly list of asked-out villagers are saved
 * and restored.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using Cyrivan;
using ItemAsset;
using Cyrivan.ArchiveNs;
using Cyrivan.ActorNs;
using Cyrivan.MapNs;
using Cyrivan.FavorSystemNs;
using Cyrivan.NpcRepositoryNs;
using Cyrivan.ScenarioNs;
using Cyrivan.ScenarioInfo;
using Cyrivan.ModuleNs;
using Cyrivan.FeatureNs;
using Cyrivan.Festival;
using Cyrivan.AchievementNs;
using Cyrivan.MessageSystem;
using Cyrivan.TipsNs;
using Fenbemex;
using Random = UnityEngine.Random;

namespace Cyrivan.EG
{
	/// <summary>
	/// Holds at most one live date in mDate. Most queries return false or 0 when it is null, but
	/// the timer, place and GetNpcID getters read mDate directly and need a date to exist.
	/// </summary>
	[ModuleRequire(typeof(FavorManager), typeof(FestivalMgr))]
	public class EGMgr : ArchivableUpdatableModule<EGMgr>	
	{
		/// <summary>
		/// Base action value, set to 10 in OnLoad and saved and restored with the archive; Force
		/// builds on it.
		/// </summary>
		int mForce;
		EGDate mDate;
		/// <summary>
		/// Pending stop reason. None means nothing is pending; any greater value is handed to
		/// OnCancelEngagement on the next Update.
		/// </summary>
		EGStopType mStopType;
		/// <summary>
		/// IDs of villagers asked out since the last Monday clear; CanEngagement refuses anyone
		/// listed here.
		/// </summary>
		List<int> mDates = new List<int>();

		int Force
		{
		    get
			{
				// Adds the feature modifier, rounded, to the base and caps the sum at 15. With
				// mForce 10, a modifier of 2.4 gives 12, while 7.6 gives 18, which is capped to
				// 15.
				int value = mForce + Mathf.RoundToInt(Module<FeatureModule>.Self.ModifyFloat(FeatureType.DatingInitForce, new object[] { (float)mForce }));
				return Mathf.Min(value, 15);
			}
		}

		public event Action<int, int> OnEventStart;
		public event Action<int, int> OnEventEnd;

		/// <summary>
		/// Refuses while any date exists, if the villager was already asked this week, or if they
		/// have no favor object. Otherwise eligibility comes from the date group, the favor value
		/// and whether the relationship is above stranger.
		/// </summary>
		public bool CanEngagement(int npcID)
		{
		    if (mDate != null)
		    {
		        return false;
		    }
		    
			if (mDates.Contains(npcID))
			{
				return false;
			}
			
		    FavorObject npc = Module<FavorManager>.Self.GetFavorObject(npcID);
		    if (npc == null)
		    {
		        return false;
		    }
		    
		    int value = npc.FavorValue;
		    int grpID = Module<NpcRepository>.Self.GetDateGroupID(npcID);
		    bool isLover = npc.RelationshipType > RelationType.stranger;
		    return EGData.CanEngagement(grpID, value, isLover);
		}
		
		public bool CanEngagementStart(int npcID)
		{
			return mDate != null && mDate.CanStart(npcID);
		}

		public bool CanEngagementEnd(int npcID)
		{
			return mDate != null && mDate.CanEnd(npcID);
		}

		public bool IsDate()
		{
			return mDate != null && mDate.IsDate();
		}

		public bool IsInitiative()
		{
			return mDate != null && mDate.IsInitiative();
		}

		public bool IsDate(int npcID)
		{
			return mDate != null && mDate.IsDate(npcID);
		}

		public bool IsDateStart()
		{
			return mDate != null && mDate.IsStart();
		}

		public bool IsDateEvent()
		{
			return mDate != null && mDate.IsEvent();
		}

		public bool IsDateEvent(int npcId)
		{
			return mDate != null && mDate.IsEvent(npcId);
		}

		public int GetDateNpcID()
		{
			return mDate == null ? 0 : mDate.npcID;
		}

		public int GetDateGrpID()
		{
			return mDate == null ? 0 : mDate.grpID;
		}

		public bool IsEventTimeOut(int eventId)
		{
			return mDate != null ? mDate.IsEventTimeOut(eventId) : false;
		}

		public bool CanDoEvent(int eventId)
		{
			return mDate != null ? mDate.CanDoEvent(eventId) && mDate.IsEventTimeOut(eventId) : false;
		}

		public bool IsReserveTime()
		{
			return mDate != null && mDate.IsReserveTime();
		}

		/// <summary>
		/// Opens a project choice and then a time choice, with Cancel appended last to each list.
		/// With 3 projects, projectNames has 4 entries and index 3 means Cancel.
		/// </summary>
		public void ShowEngagement(int npcID, bool isDate)
		{
		    Actor npc = Module<ActorMgr>.Self.Get(npcID);
		    if (npc != null)
		    {
		        npc.SetConversation(Module<Player>.Self.actor, string.Empty, 0, 0f);
		    }
			
		    int grpID = Module<NpcRepository>.Self.GetDateGroupID(npcID);
		    // Assumes the villager has a favor object, which is what CanEngagement checks before
		    // this is offered.
		    int value = Module<FavorManager>.Self.GetFavorObject(npcID).FavorValue;
		    int[] projects = EGData.GetDateIds(grpID, value, isDate);
		    string[] projectNames = new string[projects.Length + 1];
		    for (int i = 0; i < projects.Length; i++)
		    {
		        projectNames[i] = TextMgr.GetStr(EGData.GetDateName(projects[i]));
		    }
		    projectNames[projectNames.Length - 1] = TextMgr.GetStr(TextConst.Cancel);

			Action<int> onProject = delegate(int index)
			{
				// The last entry is Cancel, so the villager is released from conversation and no
				// date is made.
				if (index >= projectNames.Length - 1)
				{
				    if (npc != null)
				    {
				        npc.SetConversation(null, string.Empty, 0, 0f);
				    }
					MessageManager.Instance.Dispatch("HideDialogChoice", null, DispatchType.IMME, 2f);
					return;
				}
				
			    // Time options come from a semicolon-separated string in the repository; the
			    // chosen index becomes the date's timeId.
			    string[] times = TextHelper.ParseStringArray(Module<NpcRepository>.Self.GetDateTime(npcID), ';');
			    System.Array.Resize(ref times, times.Length + 1);
			    times[times.Length - 1] = TextMgr.GetStr(TextConst.Cancel);

				Action<int> onTime = delegate(int idx)
				{
				    if (npc != null)
				    {
				        npc.SetConversation(null, string.Empty, 0, 0f);
				    }
					// Only a real time choice creates the date. It adds the villager to the weekly
					// list, and clearing the stop type keeps a reason left over from an earlier
					// date from cancelling this one. The current game time in ticks is stored as
					// the reservation time.
					if (idx < times.Length - 1)
					{
						mDates.Add(npcID);
						mStopType = EGStopType.None;
						mDate = new EGDate(npcID, projects[index], idx, Force, Module<TimeManager>.Self.DateTime.Ticks, isDate);
					}
					MessageManager.Instance.Dispatch("HideDialogChoice", null, DispatchType.IMME, 2f);
				};
				MessageManager.Instance.Dispatch("ShowDialogChoice", new object[] { string.Empty, times, onTime, npcID }, DispatchType.IMME, 2f);
			};
			MessageManager.Instance.Dispatch("ShowDialogChoice", new object[] { string.Empty, projectNames, onProject, npcID }, DispatchType.IMME, 2f);
		}

		/// <summary>
		/// Does nothing without a date. mDate.Start is only called from the confirm callback of the
		/// start dialog, so if the start talk text is empty the date is not started here.
		/// </summary>
		public void StartEngagement()
		{
			if(mDate != null)
			{
			    Actor npc = Module<ActorMgr>.Self.Get(mDate.npcID);
			    if (npc != null)
			    {
			        npc.SetConversation(Module<Player>.Self.actor, string.Empty, 0, 0f);
			    }
				
			    Action<int> onStart = delegate(int idx) 
				{
					mDate.Start();
				    if (npc != null)
				    {
				        npc.SetConversation(null, string.Empty, 0, 0f);
				    }
					MessageManager.Instance.Dispatch("HideDialogChoice", null, DispatchType.IMME, 2f);
				};

			    // Random.Range with ints excludes the upper bound, so any index of Tip_Start can
			    // be picked; {0} is the villager name and {1} is the tip type text.
			    string tip = TextMgr.GetStr(EGConst.Tip_Start[Random.Range(0, EGConst.Tip_Start.Length)]);
				if(!string.IsNullOrEmpty(tip))
				{
				    string str = string.Format(tip, Module<NpcRepository>.Self.GetNpcName(mDate.npcID), TextMgr.GetStr(mDate.tipTypeId));
					Singleton<TipsMgr>.Instance.Send(new object[]{ str, TipsType.Simple });
					
				}

			    string content = TextMgr.GetStr(Module<NpcRepository>.Self.GetTalkPlayStart(mDate.npcID, mDate.IsDate()));
				if(!string.IsNullOrEmpty(content))
				{
					MessageManager.Instance.Dispatch("ShowDialogChoice", new object[] { content, null, onStart, mDate.npcID }, DispatchType.IMME, 2f);
				}
			}
		}

		/// <summary>
		/// The Jealous guard keeps a repeated call from stopping the event again once jealousy is
		/// already pending.
		/// </summary>
		public void StopEngagement()
		{
			if (mStopType == EGStopType.Jealous)
			{
				return;
			}

			StopEvent();
			CancelEngagement(EGStopType.Jealous);
		}

		/// <summary>
		/// Only records the reason and is ignored without a date. A later call before the next
		/// Update overwrites an earlier one.
		/// </summary>
		public void CancelEngagement(EGStopType type)
		{
			if (mDate == null)
			{
				return;
			}
			mStopType = type;
		}

		/// <summary>
		/// Called from Update with the pending reason. The date is cancelled first, then a tip and
		/// an optional farewell dialog are shown. mDate is cleared at once when there is no dialog,
		/// or only when the dialog is dismissed.
		/// </summary>
		public void OnCancelEngagement(EGStopType type)
		{
			if (mDate == null || mDate.state == EGState.Finish)
			{
				return;
			}

			mDate.Cancel(type);

			string tip = string.Empty;
			string talkId = string.Empty;

		    Actor npc = Module<ActorMgr>.Self.Get(mDate.npcID);
		    // A mood of exactly 0 counts as happy.
		    bool isHappy = mDate.GetMood() >= 0;

			tip = GetTipID(type, isHappy);
		    // A farewell talk is only looked up when CanDialog allows it, so a villager who is far
		    // away or in another scene gets the tip alone.
		    talkId = CanDialog() ? GetDialogID(type, isHappy) : string.Empty;

			if (!string.IsNullOrEmpty(tip))
			{
				Singleton<TipsMgr>.Instance.Send(new object[]{ tip, TipsType.Simple });
			}

			if (string.IsNullOrEmpty(talkId))
			{
				mDate = null;
			}
			else
			{
			    // talkId is non-empty only when CanDialog passed, which needs a non-null npc
			    // unless the stop type is Jealous, so npc may be null here.
			    if (npc != null)
			    {
			        npc.SetConversation(Module<Player>.Self.actor, string.Empty, 0, 0f);
			    }
				Action<int> onProject = delegate(int idx)
				{
				    if (npc != null)
				    {
				        npc.SetConversation(null, string.Empty, 0, 0f);
				    }
					mDate = null;
					MessageManager.Instance.Dispatch("HideDialogChoice", null, DispatchType.IMME, 2f);
				};
				// mDate is still set here because it is only cleared inside the callback.
				MessageManager.Instance.Dispatch("ShowDialogChoice", new object[] { talkId, null, onProject, mDate.npcID }, DispatchType.IMME, 2f);
			}
		}

		//event
		public void TryStartEvent(int id)
		{
			// Reached from an EGTrigger interaction; without a date the request is dropped.
			if(mDate != null)
			{
				mDate.TryStarEvent (id);
			}
		}

		/// <summary>
		/// After the date records the event, OnEventStart fires; OnLoad subscribes StartEventGame
		/// to it, so some event IDs launch a mini game.
		/// </summary>
		public void StartEvent(int id)
		{
			if(mDate != null)
			{
				mDate.StartEvent(id);

				if(OnEventStart != null)
				    OnEventStart(GetDateNpcID(), id);
			}
		}

		/// <summary>
		/// Only this path raises OnEventEnd; StopEvent does not.
		/// </summary>
		public void CancelEvent(int id)
		{
			if(mDate != null)
			{
				mDate.CancelEvent(id);

				if(OnEventEnd != null)
				    OnEventEnd(GetDateNpcID(), id);
			}
		}

		public void StopEvent()
		{
			if(mDate != null)
			{
				mDate.StopEvent();
			}
		}

		/// <summary>
		/// Refreshes the date's triggers; a no-op without a date.
		/// </summary>
		public void UpdateMood()
		{
			if(mDate != null)
			{
				mDate.UpdateTriggers();
			}
		}

		public int GetForceMax()
		{
			return mDate != null ? mDate.GetForceMax() : 0;
		}

		public int GetForce()
		{
			return mDate != null ? mDate.GetForce() : 0;
		}

		public int GetMood()
		{
			return mDate != null ? mDate.GetMood() : 0;
		}

		public bool IsEngagement()
		{
			return mDate != null;
		}

		public bool IsEngagement(int npcId)
		{
			return mDate != null && mDate.npcID == npcId;
		}

		public bool IsShowNpcDate(int npcId)
		{
			return mDate != null && mDate.npcID == npcId && mDate.IsShowMap();
		}

		/// <summary>
		/// These getters dereference mDate with no check, so callers must first make sure
		/// IsEngagement is true.
		/// </summary>
		public GameDateTime GetBeginTimeer()
		{
			return mDate.GetBeginTimer();
		}

		public GameDateTime GetStopTimer()
		{
			return mDate.GetStopTimer();
		}

		public GameDateTime GetFinishTimer()
		{
			return mDate.GetFinishTimer();
		}

		public string GetDatePlace()
		{
			return TextMgr.GetStr(EGData.GetDateName(mDate.dateID));
		}

		public int GetNpcID()
		{
			return mDate.npcID;
		}

		/// <summary>
		/// Uses the same inputs as CanEngagement (group, favor value, lover flag) and needs a favor
		/// object for the villager.
		/// </summary>
		public int[] GetEvents(int npcID)
		{
		    int grpID = Module<NpcRepository>.Self.GetDateGroupID(npcID);
		    int value = Module<FavorManager>.Self.GetFavorObject(npcID).FavorValue;
		    bool isLover = Module<FavorManager>.Self.GetFavorObject(npcID).RelationshipType > RelationType.stranger;
			return EGData.GetEventIds(grpID, value, isLover);
		}

		public string GetEventPlace(int eventID)
		{
			return EGData.GetEventPlace(eventID);
		}

		public float GetEventRate(int npcID, int eventId)
		{
		    int grpID = Module<NpcRepository>.Self.GetDateGroupID(npcID);
			return EGData.GetEventRate(grpID, eventId);
		}

		/// <summary>
		/// Jealous always allows dialog, even if the villager is not loaded. Otherwise the villager
		/// must exist, share the player's scenario and be closer than 8 units: 7.9 passes, 8.0
		/// fails.
		/// </summary>
		bool CanDialog()
		{
			if (mStopType == EGStopType.Jealous)
			{
				return true;	
			}

		    Actor npc = Module<ActorMgr>.Self.Get(mDate.npcID);
		    if (npc != null)
		    {
		        string npcScenarioName = Util.GetScenarioName(npc);
		        string playerScenarioName = Util.GetScenarioName(Module<Player>.Self.actor);
		        float distance = Vector3.Distance(Module<Player>.Self.GamePos, npc.gamePos);
		        return npcScenarioName.Equals(playerScenarioName) && distance < 8f;
		    }
		    return false;
		}

		/// <summary>
		/// None, Sleep, BreakUp, Festival and unknown types never get a farewell. GiveUp,
		/// ActionValue and TimeOut have happy and unhappy variants. A talk ID of 0 or less yields
		/// empty, which makes OnCancelEngagement drop the date at once.
		/// </summary>
		string GetDialogID(EGStopType type, bool isHappy)
		{
			int talkId = 0;
			int npcID = mDate.npcID;
			bool isDate = mDate.isDate;
			switch(type)
			{
				case EGStopType.None:
					return string.Empty;
				case EGStopType.GiveUp:
					if(isHappy)
						talkId = Module<NpcRepository>.Self.GetTalkPlayGiveUpHappy(npcID, isDate);
					else
						talkId = Module<NpcRepository>.Self.GetTalkPlayGiveUpUnHappy(npcID, isDate);
					return talkId <= 0 ? string.Empty : TextMgr.GetStr(talkId);
				case EGStopType.Sleep:
					return string.Empty;
				case EGStopType.MissedContract:
					talkId = Module<NpcRepository>.Self.GetTalkPlayMissedContract(npcID, isDate);
					return talkId <= 0 ? string.Empty : TextMgr.GetStr(talkId);
				case EGStopType.ActionValue:
					if(isHappy)
						talkId = Module<NpcRepository>.Self.GetTalkPlayActionValueHappy(npcID, isDate);
					else
						talkId = Module<NpcRepository>.Self.GetTalkPlayActionValueUnHappy(npcID, isDate);
					return talkId <= 0 ? string.Empty : TextMgr.GetStr(talkId);
				case EGStopType.MoodValue:
					talkId = Module<NpcRepository>.Self.GetTalkPlayMoodValue(npcID, isDate);
					return talkId <= 0 ? string.Empty : TextMgr.GetStr(talkId);
				case EGStopType.Interrupt:
					talkId = Module<NpcRepository>.Self.GetTalkPlayInterrupt(npcID, isDate);
					return talkId <= 0 ? string.Empty : TextMgr.GetStr(talkId);
				case EGStopType.Jealous:
					talkId = Module<NpcRepository>.Self.GetTalkPlayJealous(npcID, isDate);
					return talkId <= 0 ? string.Empty : TextMgr.GetStr(talkId);
				case EGStopType.TimeOut:
					if(isHappy)
						talkId = Module<NpcRepository>.Self.GetTalkPlayTimeOutHappy(npcID, isDate);
					else
						talkId = Module<NpcRepository>.Self.GetTalkPlayTimeOutUnHappy(npcID, isDate);
					return talkId <= 0 ? string.Empty : TextMgr.GetStr(talkId);
				case EGStopType.BreakUp:
					return string.Empty;
				case EGStopType.Festival:
					return string.Empty;
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Picks a random text ID from the pool for the reason. Most texts are formatted with the
		/// villager name as {0} and the tip type text as {1}. MissedContract is shown unformatted,
		/// and None and Sleep show no tip.
		/// </summary>
		string GetTipID(EGStopType type, bool isHappy)
		{
			int tipId = 0;
			switch(type)
			{
				case EGStopType.None:
					return string.Empty;
				case EGStopType.GiveUp:
					if(isHappy)
						tipId = EGConst.Tip_Giveup_Happy[Random.Range(0, EGConst.Tip_Giveup_Happy.Length)];
					else
						tipId = EGConst.Tip_Giveup_UnHappy[Random.Range(0, EGConst.Tip_Giveup_UnHappy.Length)];
					return tipId <= 0 ? string.Empty : string.Format(TextMgr.GetStr(tipId), Module<NpcRepository>.Self.GetNpcName(mDate.npcID), TextMgr.GetStr(mDate.tipTypeId));
				case EGStopType.Sleep:
					return string.Empty;
				case EGStopType.MissedContract:
					tipId = EGConst.Tip_MissedContract[Random.Range(0, EGConst.Tip_MissedContract.Length)];
					return tipId <= 0 ? string.Empty : TextMgr.GetStr(tipId);
				case EGStopType.ActionValue:
					if(isHappy)
						tipId = EGConst.Tip_ActionValue_Happy[Random.Range(0, EGConst.Tip_ActionValue_Happy.Length)];
					else
						tipId = EGConst.Tip_ActionValue_UnHappy[Random.Range(0, EGConst.Tip_ActionValue_UnHappy.Length)];
					return tipId <= 0 ? string.Empty : string.Format(TextMgr.GetStr(tipId), Module<NpcRepository>.Self.GetNpcName(mDate.npcID), TextMgr.GetStr(mDate.tipTypeId));
				case EGStopType.MoodValue:
					tipId = EGConst.Tip_MoodValue[Random.Range(0, EGConst.Tip_MoodValue.Length)];
					return tipId <= 0 ? string.Empty : string.Format(TextMgr.GetStr(tipId), Module<NpcRepository>.Self.GetNpcName(mDate.npcID), TextMgr.GetStr(mDate.tipTypeId));
				case EGStopType.Interrupt:
					tipId = EGConst.Tip_Interrupt[Random.Range(0, EGConst.Tip_Interrupt.Length)];
					return tipId <= 0 ? string.Empty : string.Format(TextMgr.GetStr(tipId), Module<NpcRepository>.Self.GetNpcName(mDate.npcID), TextMgr.GetStr(mDate.tipTypeId));
				case EGStopType.Jealous:
					tipId = EGConst.Tip_Jealous[Random.Range(0, EGConst.Tip_Jealous.Length)];
					return tipId <= 0 ? string.Empty : string.Format(TextMgr.GetStr(tipId), Module<NpcRepository>.Self.GetNpcName(mDate.npcID), TextMgr.GetStr(mDate.tipTypeId));
				case EGStopType.TimeOut:
					if(isHappy)
						tipId = EGConst.Tip_TimeOut_Happy[Random.Range(0, EGConst.Tip_TimeOut_Happy.Length)];
					else
						tipId = EGConst.Tip_TimeOut_UnHappy[Random.Range(0, EGConst.Tip_TimeOut_UnHappy.Length)];
					return tipId <= 0 ? string.Empty : string.Format(TextMgr.GetStr(tipId), Module<NpcRepository>.Self.GetNpcName(mDate.npcID), TextMgr.GetStr(mDate.tipTypeId));
				case EGStopType.BreakUp:
					tipId = EGConst.Tip_BreakUp[Random.Range(0, EGConst.Tip_BreakUp.Length)];
					return tipId <= 0 ? string.Empty : string.Format(TextMgr.GetStr(tipId), Module<NpcRepository>.Self.GetNpcName(mDate.npcID), TextMgr.GetStr(mDate.tipTypeId));
				case EGStopType.Festival:
					tipId = EGConst.Tip_Festival[Random.Range(0, EGConst.Tip_Festival.Length)];
					return tipId <= 0 ? string.Empty : string.Format(TextMgr.GetStr(tipId), Module<NpcRepository>.Self.GetNpcName(mDate.npcID), TextMgr.GetStr(mDate.tipTypeId));
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Clears the weekly list only when the wake-up falls on a Monday, so villagers can be
		/// asked out again each week.
		/// </summary>
		void OnPlayerWakeup()
		{
			if ((DayOfWeek)Module<TimeManager>.Self.DateTime.DayOfWeek == DayOfWeek.Monday)
			{
				mDates.Clear();
			}
		}

		/// <summary>
		/// Only dates that have started or are in their reserved time are affected. The running
		/// event is stopped first, and the Festival reason takes effect on the next Update.
		/// </summary>
		void OnFestivalActivityStart(int index)
		{
			if (IsDateStart() || IsReserveTime())
			{
				StopEvent();
				CancelEngagement(EGStopType.Festival);
			}
		}

		/// <summary>
		/// mForce gets its default of 10 here. StartEventGame is wired to OnEventStart, and game
		/// results come back through EndGameAction.
		/// </summary>
		protected override void OnLoad()
		{
			base.OnLoad();

			mForce = 10;

			EGData.LoadData();
			Module<FestivalMgr>.Self.OnActivityEnter += OnFestivalActivityStart;
			Module<SleepModule>.Self.PlayerWakeUpAfterArchiveEvent += OnPlayerWakeup;
			OnEventStart += StartEventGame;
			Module<EngagementsNs.GameNs.EngagementGameManager>.Self.EndGameAction += OnEventGameEnd;
		}

		/// <summary>
		/// The event types that have a game start it with the dated villager.
		/// </summary>
		void StartEventGame(int npcID, int id)
		{
			// The event ID is read as an EGType; only these two types start a game, and any other
			// type starts none.
			switch ((EGType)id)
			{
				case EGType.Eating_Restaurant:
					Module<EngagementsNs.GameNs.EngagementGameManager>.Self.StartGame(EngagementsNs.GameNs.EngagementGameManager.GameType.OrderDishesGame, npcID);
					break;
				case EGType.Teeterboard:
					Module<EngagementsNs.GameNs.EngagementGameManager>.Self.StartGame(EngagementsNs.GameNs.EngagementGameManager.GameType.TeeterGame, npcID);
					break;
			}
		}

		/// <summary>
		/// The event's game is over: its outcome moves the mood and the event ends.
		/// </summary>
		void OnEventGameEnd(int value)
		{
			// Ignored unless a date event is running. The game score shifts mood, for example a
			// mood of -20 with a score of 30 becomes 10, and then the event is stopped.
			if (IsDateEvent())
			{
				mDate.SetMood(mDate.GetMood() + value);
				StopEvent();
			}
		}

		protected override void OnTerminate()
		{
			base.OnTerminate();

			// Cancelling here keeps a live date from surviving into the next session before the
			// state is reset; the week's asked-out villagers go with it.
			if (mDate != null)
			{
				mDate.Cancel();
				mDate = null;
			}
			mStopType = EGStopType.None;
			mDates.Clear();
		}

		/// <summary>
		/// The festival handler is removed only if FestivalMgr still exists.
		/// </summary>
		protected override void OnRelease()
		{
			base.OnRelease();

			if (Module<FestivalMgr>.Self != null)
			{
				Module<FestivalMgr>.Self.OnActivityEnter -= OnFestivalActivityStart;
			}
			Module<SleepModule>.Self.PlayerWakeUpAfterArchiveEvent -= OnPlayerWakeup;
		}


		/// <summary>
		/// Stop reasons are checked in priority order and only one is raised per frame; finished
		/// dates are never cancelled here.
		/// </summary>
		protected override void Update()
		{
			// Cancel engagement
			if (mDate != null && mDate.state != EGState.Finish)
			{
				// A pending reason is handled before any new one is detected, so
				// OnCancelEngagement runs at most once per frame.
				if (mStopType > EGStopType.None)
				{
					OnCancelEngagement(mStopType);
				}
				else if (mDate.state > EGState.Wait && mDate.HasQuest())
				{
					// A quest on a date past the Wait state interrupts it.
					CancelEngagement(EGStopType.Interrupt);
				}
				else if (Module<TimeManager>.Self.DateTime > mDate.GetStopTimer())
				{
					// Passing the stop time ends a date in any state as TimeOut.
					CancelEngagement(EGStopType.TimeOut);
				}
				else if (mDate.state == EGState.Wait)
				{
					// In Wait, both checks can fire in one frame. Since CancelEngagement
					// overwrites, Festival wins over MissedContract.
					if (Module<TimeManager>.Self.DateTime > mDate.GetFinishTimer())
					{
						CancelEngagement(EGStopType.MissedContract);
					}
					if (IsReserveTime() && Module<FestivalMgr>.Self.activity > 0)
					{
						CancelEngagement(EGStopType.Festival);
					}
				}
				else if (mDate.state == EGState.Follow)
				{
					// Running out of force is checked before mood. A mood of -100 or lower ends
					// the date, so -100 counts.
					if (mDate.GetForce() <= 0)
					{
						CancelEngagement(EGStopType.ActionValue);
					}
					else if (mDate.GetMood() <= -100)
					{
						CancelEngagement(EGStopType.MoodValue);
					}
				}
			}

			// Update date handler
			if (mDate != null && mDate.state != EGState.Finish)
			{
				// Still runs in the frame a reason was recorded, because CancelEngagement does not
				// finish the date.
				mDate.Update();
			}
		}

		/// <summary>
		/// Layout: version, mForce, a has-date flag, then the date fields. Version 1 and later add
		/// state, force and mood. The weekly list sits inside the date block before version 2 and
		/// after it from version 2, so a pre-2 save without a date restores no weekly list.
		/// </summary>
		protected override void Deserialize(BinaryReader r)
		{
			int wVersion = r.ReadInt32();
			mForce = r.ReadInt32();
			int hasDate = r.ReadInt32();
			if (hasDate > 0)
			{
				int npcId = r.ReadInt32();
				int dateId = r.ReadInt32();
				int timeId = r.ReadInt32();
				long start = r.ReadInt64();
				bool isDate = r.ReadBoolean();
				int isStart = 0;
				int force = 0;
				int mood = 0;
				if (wVersion >= 1)
				{
					isStart = r.ReadInt32();
					force = r.ReadInt32();
					mood = r.ReadInt32();
				}
				// Before version 2 the list of NPCs already dated this week was only stored with
				// an active date.
				if (wVersion < 2)
				{
					ReadDates(r);
				}
			    // The date is built with the current Force, then SetForce replaces that with the
			    // saved value; saves before version 1 set force and mood to 0.
			    mDate = new EGDate(npcId, dateId, timeId, Force, start, isDate);
				// isStart holds the saved state as an int, and a saved value of 3 or more re-runs
				// Start.
				if (isStart >= 3)
				{
					mDate.Start();
				}
				mDate.SetForce(force);
				mDate.SetMood(mood);
			}
			if (wVersion >= 2)
			{
				ReadDates(r);
			}
		}

		void ReadDates(BinaryReader r)
		{
			mDates.Clear();
			int dNum = r.ReadInt32();
			for (int i = 0; i < dNum; i++)
			{
				mDates.Add(r.ReadInt32());
			}
		}

		/// <summary>
		/// Writes version 2 in the layout Deserialize reads. reserveTime goes where the start ticks
		/// are read back.
		/// </summary>
		protected override void Serialize(BinaryWriter w)
		{
			w.Write(2);
			w.Write(mForce);
			// A finished date is written as absent; the weekly list follows either way.
			if (mDate == null || mDate.state == EGState.Finish)
			{
				w.Write(0);
			}
			else
			{
				w.Write(1);

				w.Write(mDate.npcID);
				w.Write(mDate.dateID);
				w.Write(mDate.timeId);
				w.Write(mDate.reserveTime);
				w.Write(mDate.isDate);
				// Written as an int and read back into isStart.
				w.Write((int)mDate.state);
				w.Write(mDate.GetForce());
				w.Write(mDate.GetMood());
			}
			w.Write(mDates.Count);
			for(int i = 0; i < mDates.Count; i++)
			{
				w.Write(mDates[i]);
			}
		}
	}


	/// <summary>
	/// Map marker for a date project's area, looked up by the project's place name when the marker
	/// is created. GetPos and GetRadius need the area to exist; the scenario name falls back to
	/// "Main".
	/// </summary>
	public class EGProjectMap : IMap
	{
		int mProjectID;
		string mAreaName;
		PMArea mArea;

		public EGProjectMap(int id)
		{
			mProjectID = id;
			mAreaName = EGData.GetDatePlace(mProjectID);
			mArea = Module<PMInfoMgr>.Self.GetInfo<PMArea>(mAreaName);
		}

		#region IMap implementation
		string IMap.GetDisplayInfo ()
		{
			return string.Empty;
		}

		string IMap.GetHoverInfo ()
		{
			return string.Empty;
		}

		MapIcon IMap.GetIcon ()
		{
			return MapIcon.DateArea;
		}

		Vector3 IMap.GetPos ()
		{
			return mArea.transform.position;
		}

		float IMap.GetRadius ()
		{
			return mArea.GetRadius();
		}

		string IMap.GetScenarioName ()
		{
			return mArea != null ? mArea.sceneName : "Main";
		}

		float IMap.GetDisplayInfoEnableFactor ()
		{
			return -1f;
		}
		#endregion
	}

	/// <summary>
	/// Scene object for one event type. Each frame it enables its interaction only when the current
	/// scenario matches sceneName, a date has started, the dated villager is within distance, and
	/// EGMgr allows the event.
	/// </summary>
	public class EGTrigger : MonoBehaviour
	{
		public EGType	type;
		public string	sceneName;
		public PlayerTarget	interact;
		public float	distance;

		void Start()
		{
			// Subscribed once in Start; interacting only asks EGMgr to try the event, and the date
			// decides.
			interact.eventor += arg =>
			{
				Module<EGMgr>.Self.TryStartEvent((int)type);
			};
		}

		void Update()
		{
			interact.SetTargetEnable(IsInteractEnable());
		}

		bool IsInteractEnable()
		{
		    string scenarioName = Module<ScenarioModule>.Self.CurrentScenarioName;
			if (string.IsNullOrEmpty(scenarioName) || !scenarioName.Equals(sceneName))
			{
				return false;
			}

			if(!Module<EGMgr>.Self.IsDateStart())
			{
				return false;
			}

		    Actor npc = Module<ActorMgr>.Self.Get(Module<EGMgr>.Self.GetNpcID());
		    // A dated villager who is not loaded disables the interaction.
		    if (npc == null || (Vector3.Distance(Module<Player>.Self.actor.gamePos, npc.gamePos) > distance))
			{
				return false;
			}

			return Module<EGMgr>.Self.CanDoEvent((int)type);
		}
	}
}

namespace Cyrivan.EngagementsNs.GameNs
{
	/// <summary>
	/// Runs at most one mini game at a time. When the runner reports its end through OnGameEnd,
	/// ExitGame cleans up and raises EndGameAction and then OnEndGame.
	/// </summary>
	public class EngagementGameManager : Module<EngagementGameManager>
	{
		public event Action<int> EndGameAction;
		public event Action<int, EngagementGameResult> OnEndGame;
		public enum GameType
		{
			OrderDishesGame,
			CaiQuan,
			TeeterGame,
			DrawLine,
			Swing,
			Constellation
		}

		public EngagementGameRunner CurRunningGame
		{
			get;
		    private set;
		}


		public bool HasGameRunning
		{
			get
			{
				return CurRunningGame != null;
			}
		}

		/// <summary>
		/// Ignored while a game runs. OrderDishesGame and TeeterGame ignore parameter. DrawLine
		/// needs start and end, plus an optional wall id, point, scale and direction at indices 2
		/// to 5. Swing and Constellation need four positions. CaiQuan has no case, so no game
		/// starts.
		/// </summary>
		public void StartGame(GameType type,int npcActorId,object[] parameter = null)
		{
			if (HasGameRunning) return;
			Actor npcActor = Module<ActorMgr>.Self.Get(npcActorId);
			switch (type) {
			case GameType.OrderDishesGame:
				OrderDishesGameRunner orderDish = new OrderDishesGameRunner();
				CurRunningGame = orderDish;
				break;
			case GameType.TeeterGame:
				TeeterGameRunner teeterGame = new TeeterGameRunner();
				CurRunningGame = teeterGame;
				break;
			case GameType.DrawLine:
				Vector3 start = (Vector3)parameter[0];
				Vector3 end = (Vector3)parameter[1];
				DrawLineGameRunner drawLine = new DrawLineGameRunner();
				drawLine.InitGame(start, end);
				if (parameter.Length > 2) {
					string id = (string)parameter[2];
					Vector3 point = (Vector3)parameter[3];
					Vector3 scale = (Vector3)parameter[4];
					Vector3 dir = (Vector3)parameter[5];
					drawLine.CreatAirWall(id,point,scale,dir);
				}
				CurRunningGame = drawLine;
				break;
			case GameType.Swing:
				Vector3 leftDishPos = (Vector3)parameter[0];
				Vector3 rightDishPos = (Vector3)parameter[1];
				Vector3 leftDortPos = (Vector3)parameter[2];
				Vector3 rightDortPos = (Vector3)parameter[3];
				SwingGameRunner swingGame = new SwingGameRunner();
				swingGame.InitGame(leftDishPos, rightDishPos, leftDortPos, rightDortPos);
				CurRunningGame = swingGame;
				break;
			case GameType.Constellation:
				Vector3 lb = (Vector3)parameter[0];
				Vector3 rb = (Vector3)parameter[1];
				Vector3 lt = (Vector3)parameter[2];
				Vector3 rt = (Vector3)parameter[3];
				ConstellationGameRunner star = new ConstellationGameRunner();
				star.InitGame(lb, rb, lt, rt);
				CurRunningGame = star;
				break;
			default:
				break;
			}
			if (CurRunningGame != null)
			{
				CurRunningGame.NpcActor = npcActor;
				// Reads the actor's id, so the NPC actor must be loaded.
				CurRunningGame.NpcId = npcActor.id;
				CurRunningGame.StartGame();
				CurRunningGame.OnGameEnd += ExitGame;
			}
		}

		/// <summary>
		/// Only asks the runner to end; CurRunningGame is cleared only in ExitGame.
		/// </summary>
		public void ForceEndGame()
		{
			if (HasGameRunning) CurRunningGame.EndGame();
		}

		/// <summary>
		/// The HasGameRunning guard makes only the first end report count. The game is cleared
		/// before the events fire, so handlers see no game running and may start another.
		/// </summary>
		void ExitGame(int value,EngagementGameResult obj)
		{
			if (HasGameRunning) 
			{
				CurRunningGame.DestroyAirWall();
				CurRunningGame.ExitGame();
				CurRunningGame = null;
				Debug.Log(value);
				if(EndGameAction != null)
					EndGameAction(value);
				if(OnEndGame != null)
					OnEndGame(value, obj);
			}
		}
	}

}
