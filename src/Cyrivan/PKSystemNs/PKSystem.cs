/*
 * Runs a PK match and keeps per-actor match counts. `StartGame` builds a `PKContext` and
 * initialises the base, state and audience logic. The Start state then launches `_StartGame`,
 * which prepares the scene and, when the countdown ends, moves to Fighting, where `Update` drives
 * combat and audiences. Every finish route passes through `OnPKFinishedCBMethod`, which keeps only
 * the first result and starts `OnGameFinished` to play outcomes, restore the scene and raise
 * `OnPKEndCB`. Counts are saved with the archive, and daily counts are cleared on each new day and
 * on terminate.
 */
using System.Collections;
using System.IO;
using System;
using System.Collections.Generic;
using UnityEngine;
using Cyrivan;
using Cyrivan.ActorNs;
using Cyrivan.PlayerOperateNs;
using Cyrivan.UISystemNs;
using Cyrivan.ScreenMaskNs;
using Cyrivan.ModuleNs;
using Cyrivan.ArchiveNs;
using Cyrivan.MessageSystem;

namespace Cyrivan.PKSystemNs
{
	public class PKSystem : ArchivableUpdatableModule<PKSystem>
	{
		public const string PK_DEBUG_INFINITY_PK = "PK Debug Infinity";
		
		public const string PK_CATEGORY = "PK Category";
		public const string PK_DATE = "PK_Date";
		public const string PK_CURRENT_DAY_OF_COUNT = "PK Current Day Of Count";
		public const string PK_TOTAL_COUNT = "PK Total Count";
		
		/// <summary>
		/// Daily match limit per actor, checked by `DetectPKCondition` against `CurrentDayCount`.
		/// </summary>
		public const int PK_Count_Current_Day = 3;
		private const int Archive_Version_0 = 0;
		private const int Archive_Version_Current = Archive_Version_0;
		
		/// <summary>
		/// Added to the player actor's visibility while `_StartGame` fades in, and removed before
		/// it fades out.
		/// </summary>
		private BoolFalse mHider = new BoolFalse();
		
		private bool mEnable;
		private bool mSurrender;
		private bool mRunning;
		private PKContext mPKContext;
		private PKSystem_StateLogic mStateLogic;
		private PKSystem_BaseLogic mBaseLogic;
		private PKSystem_AudienceLogic mAudienceLogic;
		private List<PKCount> mPKCountList;
		/// <summary>
		/// None means no result yet. `OnPKFinishedCBMethod` uses it as a latch, and `StartGame`
		/// resets it.
		/// </summary>
		private PKFinishTypeEnum mFinishType;
		
		#region Function
				
		/// <summary>
		///
		/// PK game start event
		/// 
		/// param--
		/// pk game rival's actor.
		///
		/// </summary>
		public event Action<int> OnPKStartCB;
		/// <summary>
		///
		/// PK game end event
		/// 
		/// param--
		/// pk game rival's actor.
		///
		/// </summary>
		public event Action<int> OnPKEndCB;
		
		public Actor MainRivalActor
		{
			get
			{
				return mPKContext.MainRival.Actor;
			}
		}
		
		public PKContext PKContext
		{
			get
			{
				return mPKContext;
			}
		}
		
		public PKFinishTypeEnum FinishType
		{
			get
			{
				return mFinishType;
			}
		}
		
		public bool Enable
		{
			get
			{
				return mEnable;
			}
		}

		public bool Running
		{
			get
			{
				return mRunning;
			}
		}
		
		/// <summary>
		/// The state callback starts the match coroutines and the finish callback routes base-logic
		/// results. `OnNewDay` is unsubscribed again in `OnRelease`.
		/// </summary>
		protected override void OnLoad()
		{
			base.OnLoad();
			
			mPKCountList = new List<PKCount>();
			
			mPKContext = new PKContext();
			
			mStateLogic = new PKSystem_StateLogic();
			mBaseLogic = new PKSystem_BaseLogic();
			mAudienceLogic = new PKSystem_AudienceLogic();
			
			mStateLogic.OnStateChangeCB += OnPKStateChangeCBMethod;
			mBaseLogic.OnPKFinishedCB += OnPKFinishedCBMethod;

			Module<SleepModule>.Self.PlayerWakeUpAfterArchiveEvent += OnNewDay;
		}
		
		protected override void OnTerminate()
		{
			base.OnTerminate();
			
			mRunning = false;
			ResetCountOfCurDay();
		}
		
		protected override void Update()
		{
			// Combat and audience updates run only in the Fighting state.
			if (mStateLogic.State == PKSystem_StateLogic.StateEnum.Fighting) 
			{
				mBaseLogic.CombatUpdate();
				mAudienceLogic.Update();
			}
		}
		
		protected override void OnRelease()
		{
			base.OnRelease();
			Module<SleepModule>.Self.PlayerWakeUpAfterArchiveEvent -= OnNewDay;
		}
		
		#region Archive
		/// <summary>
		/// 序列化
		/// </summary>
		protected override void Serialize(BinaryWriter w)
		{
			// Layout is version, entry count, then actorId, CurrentDayCount and TotalCount for
			// each entry. `Deserialize` must read them in the same order.
			w.Write(Archive_Version_Current);
			
			w.Write(mPKCountList.Count);
			for(int i = 0; i < mPKCountList.Count; ++i)
			{
				w.Write(mPKCountList[i].actorId);
				w.Write(mPKCountList[i].CurrentDayCount);
				w.Write(mPKCountList[i].TotalCount);
			}
		}

		/// <summary>
		/// 反序列化
		/// </summary>
		protected override void Deserialize(BinaryReader r)
		{
			// The version is read so the stream stays aligned with `Serialize`'s layout.
			int version = r.ReadInt32();
			mPKCountList.Clear();
			int pkCountNum = r.ReadInt32();
			for(int i = 0; i < pkCountNum; ++i)
			{
				PKCount pkCount = new PKCount();
				pkCount.actorId = r.ReadInt32();
				pkCount.CurrentDayCount = r.ReadInt32();
				pkCount.TotalCount = r.ReadInt32();
				mPKCountList.Add(pkCount);
			}
		}
		#endregion
		#endregion
		
		public Transform GetAudiencePoint(Actor actor)
		{
			// Looks up the actor's index in the audience logic and returns the transform stored at
			// that index.
			return mAudienceLogic.GetTransform(mAudienceLogic.GetIndex(actor));
		}
		
		private void OnNewDay()
		{
			ResetCountOfCurDay();
		}
		
		#region PK External Interface

		public Transform FetchAduiencePoint()
		{
			return mAudienceLogic.FetchAduiencePoint();
		}
		
		public void TakeBackAduiencePoint(Transform audiencePoint)
		{
			mAudienceLogic.TakeBackAudiencePoint(audiencePoint);
		}

		public Vector3 GetPKAreaCenter()
		{
			return mPKContext.CombatAreaConf.boundsCollider.bounds.center;
		}

		public float GetToPKAreaCenterDistance(Transform transform)
		{
			return Vector3.Distance(transform.position, GetPKAreaCenter());
		}

		public bool IsRivalContain(Actor actor)
		{
			// The main rival always counts. Any other actor counts only if it is in
			// `RivalCharacterList` and is not an audience member.
			if (actor == MainRivalActor)
			{
				return true;
			}
			PKCharacter rival = mPKContext.RivalCharacterList.Find(m => m.Actor == actor);
			if (rival == null)
			{
				return false;
			}
			return !rival.IsAudience;
		}

		public bool IsInAudienceRange(Transform transform)
		{
			return mAudienceLogic.IsInAudienceRange(transform);
		}
		#endregion
		
		#region PK Logic
		
		/// <summary>
		///
		/// Start a pk game.
		///
		/// </summary>
		public void StartGame(Actor rivalActor)
		{
			// A second start while a match runs is ignored. mRunning is set in `_StartGame` and
			// cleared at the end of `OnGameFinished`.
			if (mRunning)
			{
				return;
			}
			
			mSurrender = false;
			mFinishType = PKFinishTypeEnum.None;

			mBaseLogic.Init();
			mBaseLogic.ChangePKCountLogic(rivalActor.id);
			// The context is rebuilt for each match and must exist before `InitPKContext` and the
			// audience logic's `Init` use it.
			mPKContext = PKContext.BuildContext(rivalActor, 60);
			
			mStateLogic.Init();
			
			mBaseLogic.InitPKContext(mPKContext, mAudienceLogic);
			mBaseLogic.BuildCombatArea();
			mAudienceLogic.Init(mPKContext);
			
			// Entering Start triggers `OnPKStateChangeCBMethod`, which launches `_StartGame`.
			mStateLogic.ChangeState(PKSystem_StateLogic.StateEnum.Start);
		}
		
		/// <summary>
		///
		/// Finish a pk game.
		///
		/// </summary>
		public void ForceFinishPK()
		{
			// Teminate finishes as Victory; see `OnPKFinishedCBMethod`.
			mStateLogic.ChangeState(PKSystem_StateLogic.StateEnum.Teminate);
		}
		
		public void ForceExitPK()
		{
			// ESC finishes as Fail.
			mStateLogic.ChangeState(PKSystem_StateLogic.StateEnum.ESC); 
		}
		
		private void OnPKStateChangeCBMethod(PKSystem_StateLogic.StateEnum state)
		{
			if (state == PKSystem_StateLogic.StateEnum.Start)
			{
				Singleton<TaskRunner>.Instance.StartCoroutine(_StartGame());
			}
			
			if (state == PKSystem_StateLogic.StateEnum.ESC)
			{
				OnPKFinishedCBMethod(PKFinishTypeEnum.Fail);
			}

			if (state == PKSystem_StateLogic.StateEnum.Teminate)
			{
				OnPKFinishedCBMethod(PKFinishTypeEnum.Teminate);
			}
		}
		
		private void OnPKFinishedCBMethod(PKFinishTypeEnum type)
		{
			// Only the first finish is handled, so later signals from ESC, Teminate or the base
			// logic are ignored until `StartGame` resets mFinishType.
			if (mFinishType != PKFinishTypeEnum.None)
			{
				return;
			}
				
			mFinishType = type;
			
			// Teminate becomes Victory. TimeOut becomes Victory when the main rival is a survival
			// PK and Draw otherwise. All other types stay as given.
			if (mFinishType == PKFinishTypeEnum.Teminate)
			{
				mFinishType = PKFinishTypeEnum.Victory;
			}
			
			if (mFinishType == PKFinishTypeEnum.TimeOut)
			{
				if (Module<Ccc.PlotModule>.Self.SurvivalPk.IsSurvival(mPKContext.MainRival.Actor.id))
				{
					mFinishType = PKFinishTypeEnum.Victory;
				}
				else
				{
					mFinishType = PKFinishTypeEnum.Draw;
				}
			}
		
			Singleton<TaskRunner>.Instance.StartCoroutine(OnGameFinished());
		}
		
		private void Dispose()
		{
			// Clears the match flag and disposes the base logic. `OnGameFinished` calls it after
			// its `FadeIn` and one-second wait.
			mEnable = false;
			mBaseLogic.Dispose();
		}

		private IEnumerator _StartGame()
		{
			mRunning = true;
			
			// Rivals, camera, input and other modules are paused, and stamina, HP and held items
			// are handled, before the fade mask's `FadeIn` starts and the scene moves to the dummy
			// points.
			mBaseLogic.RivalsEnableBehavior(false);
			mBaseLogic.CameraPause(true);
			mBaseLogic.ConsumeStamina();
			mBaseLogic.PauseInput();
			mBaseLogic.PauseOtherModules();
			mBaseLogic.InitCharactersHP();
			mBaseLogic.ClearHoldItem();
			
			if (Module<Player>.Self.actor != null)
			{
				Module<Player>.Self.actor.AddVisible(mHider);
			}
			Singleton<FadeMask>.Instance.FadeIn(0, 0.7f);
			yield return new WaitForSeconds(0.5f);
			
			mBaseLogic.InitCombatUpdate();
			mBaseLogic.StoreCharactersFaction();
			mBaseLogic.StoreSceneElementsTransform();
			yield return mBaseLogic.SceneElementsToDummyPoint();
			mBaseLogic.InitAudiences(mAudienceLogic);
			yield return mAudienceLogic.InitAudience();
			MessageManager.Instance.Dispatch("MiniGame_PK", null, DispatchType.IMME, 2);

			// Waits until `PKSystemCtr.Instance` exists before using it.
			yield return new WaitUntil(() => PKSystemCtr.Instance);
			
			PKSystemCtr.Instance.Init(MainRivalActor);
			// Runs when the countdown ends: restores input, clears threat, refocuses the camera,
			// wakes the rivals, raises `OnPKStartCB` and enters Fighting. A main rival configured
			// with `pk_Surrender` goes straight to Teminate instead, which finishes as a Victory
			// played with the Surrender action.
			PKSystemCtr.Instance.OnCountdownFinishedCB = () =>
			{
				mBaseLogic.RecoveryInput();
				mBaseLogic.RivalsRemoveThreat();
				mBaseLogic.CameraPause(false);
				mBaseLogic.CameraStartFocus(mPKContext.CombatAreaConf.cameraEndDummyPoint, false);
				mBaseLogic.CameraStopFocus(true);
				mBaseLogic.RivalsEnableBehavior(true);
				mBaseLogic.RivalsToBattleMode();
				
				mEnable = true;
				if(OnPKStartCB != null)
				{
					OnPKStartCB(MainRivalActor.id);
				}
				mSurrender = mPKContext.MainRival.PK_MultiConfInfo.pk_Surrender;
				if (mSurrender)
				{
					mStateLogic.ChangeState(PKSystem_StateLogic.StateEnum.Teminate);
				}
				else
				{
					mStateLogic.ChangeState(PKSystem_StateLogic.StateEnum.Fighting);
				}
			};
			// The camera tween runs from the origin to the end dummy point before combat updates
			// start and every character plays the Start action.
			yield return mBaseLogic.CameraCustomTween(mPKContext.CombatAreaConf.cameraOriginDummyPoint, mPKContext.CombatAreaConf.cameraEndDummyPoint);
			mBaseLogic.StartCombatUpdate();
			mBaseLogic.CharactersPKDoAction(PKCharacter.PKDoActionTypeEnum.Start, 2);
			yield return Singleton<FadeMask>.Instance.CurState == FadeState.FadeKeep;
			
			if (Module<Player>.Self.actor != null)
			{
				Module<Player>.Self.actor.RemoveVisible(mHider);
			}
			Singleton<FadeMask>.Instance.FadeOut(0, 0.5f);
		}

		private IEnumerator OnGameFinished()
		{
			// Leaving Fighting stops `Update`'s combat step. Faction, threat and behavior are
			// reset before rewards and result actions.
			mStateLogic.ChangeState(PKSystem_StateLogic.StateEnum.KO);
			mBaseLogic.PauseInput();
			mBaseLogic.RestoreCharactersFaction();
			mBaseLogic.RivalsRemoveThreat();
			mBaseLogic.RivalsEnableBehavior(false);
			mBaseLogic.GainFavor(mFinishType);
			
			// Victory makes the rival drop rewards, and Fail makes the player drop.
			if (mFinishType == PKFinishTypeEnum.Victory)
			{
				mBaseLogic.RivalDropReward();
			}
			else if (mFinishType == PKFinishTypeEnum.Fail)
			{
				mBaseLogic.PlayerDrop();
			}

			// Checked in order Fail, Draw, surrender, then win. For example, a surrender Victory
			// plays Surrender, while a plain Victory plays Win.
			if (mFinishType == PKFinishTypeEnum.Fail)
			{
				mBaseLogic.CharactersPKDoAction(PKCharacter.PKDoActionTypeEnum.Lose, 2);
			}
			else if (mFinishType == PKFinishTypeEnum.Draw)
			{
				mBaseLogic.CharactersPKDoAction(PKCharacter.PKDoActionTypeEnum.Draw, 2);
			}
			else if (mSurrender)
			{
				mBaseLogic.CharactersPKDoAction(PKCharacter.PKDoActionTypeEnum.Surrender, 2);
			}
			else
			{
				mBaseLogic.CharactersPKDoAction(PKCharacter.PKDoActionTypeEnum.Win, 2);
			}

			UIStateMgr.Instance.PopState(false);
			if (mFinishType == PKFinishTypeEnum.Teminate)
			{
				yield return new WaitForSeconds(2);
			}
			else
			{
				yield return new WaitForSeconds(3);
			}
			Singleton<FadeMask>.Instance.FadeIn(0, 0.9f);
			yield return new WaitForSeconds(1);

			Dispose();

			// The scene is restored after the `FadeIn`: elements return to their stored transforms
			// before HP is restored and input is recovered.
			mBaseLogic.RecoveryOtherModules();
			mBaseLogic.RecoveryHoldItem();
			yield return mBaseLogic.RestoreSceneElementsTransform();
			mBaseLogic.RestoreCharactersHP();
			mBaseLogic.RecoveryInput();
			mBaseLogic.RivalsEnableBehavior(true);

			// `OnPKEndCB` is raised after restoration and before audiences are released.
			if(OnPKEndCB != null)
			{
				OnPKEndCB(MainRivalActor.id);
			}

			mAudienceLogic.ReleaseAudience();
			yield return Singleton<FadeMask>.Instance.CurState == FadeState.FadeKeep;
			// Cleared only here, so `StartGame` stays blocked until the whole finish sequence has
			// run.
			mRunning = false;
			Singleton<FadeMask>.Instance.FadeOut(0, 0.5f);
		}
		#endregion
		
		#region vs pk conditon detect
		/// <summary>
		/// Blocks a match if the player holds an extra item, lacks stamina for `OperateType.PK`, or
		/// has already had 3 matches with this actor today. An actor with no count entry passes the
		/// count check.
		/// </summary>
		public bool DetectPKCondition(Actor actor)
		{
			if (Module<Player>.Self.HasExtraHoldItem())
			{
				return false;
			}

			if (!Module<PlayerOperateModule>.Self.HaveEnoughStamina(OperateType.PK, 1, 1.0f))
			{
				return false;
			}
			
			PKCount count = GetPKCount(actor.id);
			if (count != null && count.CurrentDayCount >= PK_Count_Current_Day)
			{
				return false;
			}

			return true;
		}
		#endregion

		#region PK Count Control
		/// <summary>
		/// Linear search by actorId. Returns null when the list is empty or no entry matches.
		/// </summary>
		public PKCount GetPKCount(int actorId)
		{
			if (mPKCountList != null && mPKCountList.Count > 0)
			{
				for (int i = 0; i < mPKCountList.Count; i++)
				{
					if (mPKCountList[i] != null && mPKCountList[i].actorId == actorId)
					{
						return mPKCountList[i];
					}
				}
			}
			
			return null;
		}
		
		public void Accumulate(int actorId)
		{
			// Ids of 0 or below are ignored.
			if (actorId <= 0) 
			{
				return;
			}
			
			PKCount count = GetPKCount(actorId);
			// A first match adds a new entry, then both counts are incremented. For example, a new
			// actor ends with 1 and 1.
			if (count == null)
			{
				count = new PKCount();
				mPKCountList.Add(count);
			}

			count.actorId = actorId;
			count.TotalCount++;
			count.CurrentDayCount++;
		}
		
		public void ResetCountOfCurDay()
		{
			// Clears only the daily counts; TotalCount is kept.
			for (int i = 0; i  < mPKCountList.Count; i++)
			{
				mPKCountList[i].CurrentDayCount = 0;
			}
		}
		#endregion
	}
}
