/*
 * Wraps one Actor taking part in a PK match. `Init` subscribes to the actor's hp changes to keep a
 * private HP copy, and when given a multi ID it loads dialogs, drops and favor values from
 * `PK_MultiConfCreator` and `PK_DialogConfCreator`. The Store and Restore pairs capture HP
 * percent, faction and transform before the match so they can be put back after it. `InitPKHP`
 * applies the ability modifier for the match and `RestoreHP` removes it. `ExitPK` undoes the match
 * state and unsubscribes from hp changes.
 */
using Cyrivan.ACT;
using UnityEngine;
using System.Collections;
using Cyrivan.AttrNs;
using Cyrivan.BattleNs;
using Fenbemex.ExMethod.Collection;
using com.spacepuppy.Utils;
using Cyrivan.ModuleNs;
using Cyrivan.ActorNs;

namespace Cyrivan.PKSystemNs
{
	public class PKCharacter
	{
		/// <summary>
		/// Marks `Init`'s `pk_MultiID` as absent. In that case no config is loaded and
		/// `mTotalHpPercentage` is 1.
		/// </summary>
		public const int INVALID = -1;
		
		public enum PKDoActionTypeEnum
		{
			Start,
			Win,
			Lose,
			Defeated,
			Surrender,
			Draw
		}

		private bool mIsDied;
		private bool mIsRivalFaction;
		
		private Actor mActor;
		private RatioModifier abilityAttrModifier;
		private int mCacheFactionID;
		private float mCacheHPPercent;
		private float mTotalHpPercentage;
		private Matrix4x4 mCacheTransform;

		private string mSceneName;
		
		private bool mIsAudience;
		private int mPK_MultiID;
		private bool mIsDynamicCreate;
		
		private PK_MultiConfInfo mMultiConfInfo;


		/// <summary>
		/// Tracked separately from the actor's own HP. `OnHpChane` updates it and `InitPKHP` resets
		/// it.
		/// </summary>
		private float mHp; // Not int.
		private float mHpMax;
		
		/// <summary>
		/// Created once in `DisableAI` and reused, so `EnableAI` releases the same stop claim that
		/// was made.
		/// </summary>
		private object mEnableAIHandle;
		
		public string beginDialog;
		public string winDialog;
		public string failDialog;
		public string surrenderDialog;
		public string defeatedDialog;
		public int pkDrop;
		public int pkGoldDropMin;
		public int pkGoldDropMax;
		public int win_Favor;
		public int fail_Favor;
		
		public bool IsDied
		{
			get
			{
				return mIsDied;
			}
		}

		public bool IsDynamicCreate
		{
			get
			{
				return mIsDynamicCreate;
			}
		}

		/// <summary>
		/// Scales the tracked HP fraction by the configured share. For example, mHp 50 of mHpMax
		/// 200 with hpPercentage 0.5 gives 0.125. Dead characters and audience members report 0.
		/// </summary>
		public float HpPercentage
		{
			get
			{
				if(mIsDied)
				{
					return 0;
				}
				
				if(mIsAudience)
				{
					return 0;
				}
				return (mHp / mHpMax) * mTotalHpPercentage;
			}
		}

		public Actor Actor
		{
			get
			{
				return mActor;
			}
		}
		
		public bool IsAudience
		{
			get
			{
				return mIsAudience;
			}
		}
		
		public PK_MultiConfInfo PK_MultiConfInfo
		{
			get
			{
				return mMultiConfInfo;
			}
		}

		private void OnHpChane(HpChangeEventArg arg)
		{
			// Keeps mHp within 0..mHpMax. For example, 30 with a change of -50 gives 0.
			mHp = Mathf.Clamp(mHp + arg.hpChangeOrigin, 0, mHpMax);
		}

		private void CreateAbilityAttrModifier(float attrUpRatio)
		{
			// Applies the same ratio to attack, defence and max HP. `Init`'s default ratio is 0.
			AttrData.Value[] upValues = new AttrData.Value[]
			{
				new AttrData.Value{type = AttrType.Attack, 		value = attrUpRatio},
				new AttrData.Value{type = AttrType.Defence, 	value = attrUpRatio},
				new AttrData.Value{type = AttrType.HpMax, 		value = attrUpRatio},
			};
			
			abilityAttrModifier = new RatioModifier(upValues);
		}

		public void Init(Actor actor, bool isRivalFaction, int pk_MultiID = INVALID, bool isDynamicCreate = false, float attrUpRatio = 0)
		{
			CreateAbilityAttrModifier(attrUpRatio);
			mActor = actor;
			// HP is read here, before any modifier is added. `InitPKHP` re-reads it afterwards.
			mHp = mActor.attribute.Data.HpMax;
			mHpMax = mActor.attribute.Data.HpMax;
			mActor.hpChangeEvent += OnHpChane;

			mIsRivalFaction = isRivalFaction;

			mPK_MultiID = pk_MultiID;
			mIsDynamicCreate = isDynamicCreate;
			if (mPK_MultiID != INVALID)
			{
				// The config entry for this ID must exist, since its fields are read right after.
				mMultiConfInfo = Module<PK_MultiConfCreator>.Self.PKMultiList.Find(m => m.multiID == pk_MultiID);
				mIsAudience = mMultiConfInfo.is_Audience == 1;
				mTotalHpPercentage = mMultiConfInfo.hpPercentage;
				// A dialog ID of 0 means no dialog. Otherwise the stored Dialog text is later
				// parsed by `PKDoAction` as comma-separated bubble IDs.
				beginDialog = (mMultiConfInfo.begin_Dialog == 0) ? string.Empty : (Module<PK_DialogConfCreator>.Self.DialogConfList.Find(m => m.DialogID == mMultiConfInfo.begin_Dialog).Dialog);
				winDialog = (mMultiConfInfo.win_Dialog == 0) ? string.Empty : (Module<PK_DialogConfCreator>.Self.DialogConfList.Find(m => m.DialogID == mMultiConfInfo.win_Dialog).Dialog);
				failDialog = (mMultiConfInfo.fail_Dialog == 0) ? string.Empty : (Module<PK_DialogConfCreator>.Self.DialogConfList.Find(m => m.DialogID == mMultiConfInfo.fail_Dialog).Dialog);
				defeatedDialog = (mMultiConfInfo.defeated_Dialog == 0) ? string.Empty : (Module<PK_DialogConfCreator>.Self.DialogConfList.Find(m => m.DialogID == mMultiConfInfo.defeated_Dialog).Dialog);
				surrenderDialog = (mMultiConfInfo.surrender_Dialog == 0) ? string.Empty : (Module<PK_DialogConfCreator>.Self.DialogConfList.Find(m => m.DialogID == mMultiConfInfo.surrender_Dialog).Dialog);
				pkDrop = (mMultiConfInfo.pk_Drop);
				// Expects a "min-max" string. For example, "10-30" gives 10 and 30. A value
				// without "-" has no second element to parse.
				string[] values = mMultiConfInfo.pk_PlayerDropGold.Split('-');
				pkGoldDropMin = int.Parse(values[0]);
				pkGoldDropMax = int.Parse(values[1]);
				win_Favor = mMultiConfInfo.win_Favor;
				fail_Favor = mMultiConfInfo.fail_Favor;
			}
			else
			{
				mTotalHpPercentage = 1;
			}
		}

		public void EnableAI()
		{
			mActor.ReleaseStop(mEnableAIHandle);
		}

		public void DisableAI()
		{
			if (mEnableAIHandle == null)
			{
				mEnableAIHandle = new object();
			}
			mActor.ClaimStop(mEnableAIHandle);
		}
		
		public void Dispose()
		{
			// Actions are stopped only for characters not initialised as rival faction.
			if (!mIsRivalFaction)
			{
				Actor.StopAllAction();
			}
		}
		
		public void PKDoAction(PKDoActionTypeEnum type, float bubbleTime = 2)
		{
			// Audience members play neither a bubble nor an animation.
			if (IsAudience)
			{
				return;
			}

			int? bubbleID = null;
			string actionClipName = string.Empty;
			switch(type)
			{
				case PKDoActionTypeEnum.Start:
					// A dialog such as "101,102" yields whichever of those IDs `RandomSelect`
					// picks. An empty dialog shows no bubble.
					bubbleID = (string.IsNullOrEmpty(beginDialog)) ? (int?)null :			int.Parse(beginDialog.Split(',').RandomSelect());
					actionClipName = "PKReady";
					break;
				case PKDoActionTypeEnum.Win:
					bubbleID = (string.IsNullOrEmpty(winDialog)) ? (int?)null :			int.Parse(winDialog.Split(',').RandomSelect());
					actionClipName = "PKWin";
					break;
				case PKDoActionTypeEnum.Lose:
					bubbleID = (string.IsNullOrEmpty(failDialog)) ? (int?)null :			int.Parse(failDialog.Split(',').RandomSelect());
					actionClipName = "PKLose";
					break;
				case PKDoActionTypeEnum.Defeated:
					bubbleID = (string.IsNullOrEmpty(defeatedDialog)) ? (int?)null :		int.Parse(defeatedDialog.Split(',').RandomSelect());
					actionClipName = "PKLose";
					break;
				case PKDoActionTypeEnum.Surrender:
					bubbleID = (string.IsNullOrEmpty(surrenderDialog)) ? (int?)null :		int.Parse(surrenderDialog.Split(',').RandomSelect());
					actionClipName = "PKLose";
					break;
				case PKDoActionTypeEnum.Draw:
					bubbleID = (string.IsNullOrEmpty(surrenderDialog)) ? (int?)null :		int.Parse(surrenderDialog.Split(',').RandomSelect());
					actionClipName = "PKLose";
					break;
				default:
					break;
			}
			// Current actions are stopped first so the bubble and clip start fresh. The bubble is
			// optional, but the animation clip is requested after it in every case.
			Actor.StopAllAction();
			if (bubbleID.HasValue)
			{
				Actor.DoAction(ACType.Bubble, ACTBubblePara.Construct(bubbleID.Value, bubbleTime));
			}
			Actor.DoAction(ACType.Animation, ACTAnimationPara.Construct(actionClipName));
		}
		
		public void Died()
		{
			mIsDied = true;
		}
		
		public void ExitPK()
		{
			// Undoes the match in this order: HP and attributes, faction, threat, AI stop. It then
			// stops listening to hp changes before playing the Defeated action.
			RestoreHP();
			RestoreFactionId();
			RemoveThreat();
			EnableAI();
			mActor.hpChangeEvent -= OnHpChane;
			PKDoAction(PKDoActionTypeEnum.Defeated, 2);
		}
		
		public void RemoveThreat()
		{
			Singleton<BattleMgr>.Instance.RemoveAllSelfThreat(mActor);
			Singleton<BattleMgr>.Instance.RemoveAllOtherThreat(mActor);
		}

		public void StoreHP()
		{
			// Must run before `InitPKHP` sets HP to full, so that `RestoreHP` can return the
			// earlier percent.
			mCacheHPPercent = mActor.hpPercent;
		}
		
		public void RestoreHP()
		{
			// Removes the match modifier before setting HP from the cached percent, then sets the
			// minimum HP back to 0.
			mActor.attribute.RemoveModifier(abilityAttrModifier);
			mActor.SetHpAsMax(mCacheHPPercent);
			mActor.SetMinHp(0);
		}
		
		public void InitPKHP()
		{
			mActor.attribute.AddModifier(abilityAttrModifier);
			mActor.SetHpAsMax(1.0f);
			// mHpMax is re-read after the modifier is added so `HpPercentage` uses the match
			// maximum. The actor's minimum HP is set to 1 for the match and reset to 0 by
			// `RestoreHP`.
			mHpMax = mActor.attribute.Data.HpMax;
			mHp = mHpMax;
			mActor.SetMinHp(1);
		}
		
		public void StoreFactionId()
		{
			mCacheFactionID = mActor.factionId;
		}
		
		public void RestoreFactionId()
		{
			mActor.factionId = mCacheFactionID;
		}
		
		public void StoreTransform()
		{
			// The scene name and world matrix saved here are what `RestoreTransform` transfers the
			// actor back to.
			mSceneName = Module<ActorMgr>.Self.GetScenarioName(mActor);
			mCacheTransform = mActor.transform.localToWorldMatrix;
		}
		
		public IEnumerator RestoreTransform()
		{
			Vector3 pos = mCacheTransform.GetTranslation();
			Vector3 euler = mCacheTransform.GetRotation().eulerAngles;
			// Retries the transfer once per frame until it is accepted or the actor is gone.
			while (mActor != null && !mActor.TryDoAction(ACType.Transfer, ACTransferPara.Construct(mSceneName, pos, euler)))
			{
				yield return null;
			}
		}
	}
}
