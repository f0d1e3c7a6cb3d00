/*
 * Runs the mechanics of one PK duel between the player's side and a rival side, all held in a
 * shared PKContext. It builds the combat arena, stops time, input, interaction and battle music
 * outside it, and saves then restores each character's HP, faction and transform along with the
 * camera. It also moves fighters to the arena's dummy points and settles money loss, reward drops,
 * favor and stamina. Init must run before the pause methods because it creates the tokens they
 * register, and InitPKContext must run before anything that reads the context. CombatUpdate is
 * polled after InitCombatUpdate and StartCombatUpdate and reports Fail, Victory or TimeOut through
 * OnPKFinishedCB.
 */
using Fenbemex;
using Cyrivan.ActorNs;
using Cyrivan.BattleNs;
using Cyrivan.CameraSystemNs;
using Cyrivan.FavorSystemNs;
using Cyrivan.FeatureNs;
using Cyrivan.InputSolutionNs;
using Cyrivan.ItemDropNs;
using Cyrivan;
using Cyrivan.ModuleNs;
using Cyrivan.PlayerOperateNs;
using Cyrivan.ScenarioNs;
using Cyrivan.UISystemNs;
using System.Collections.Generic;
using System;
using System.Collections;
using UnityEngine;

namespace Cyrivan.PKSystemNs
{
	/// <summary>
	/// 逻辑部分
	/// </summary>
	public class PKSystem_BaseLogic
	{
		#region Var

		/// <summary>
		/// 限制结束时间
		/// </summary>
		GameTimeSpan mLimitMaxTime;

		/// <summary>
		/// 标记战斗时间
		/// </summary>
		GameTimeSpan? mMarkGameTimeSpan;

		/// <summary>
		/// 战斗血量监听
		/// </summary>
		bool mBattleHPListener;

		/// <summary>
		/// 锁住游戏时间
		/// </summary>
		BoolTrue mTimeStopHandle;

		/// <summary>
		/// 输入
		/// </summary>
		BoolTrue inputDisable;

		/// <summary>
		/// 赛斗环境上下文
		/// </summary>
		PKContext mPKContext;

		/// <summary>
		/// PK逻辑 - 观众
		/// </summary>
		PKSystem_AudienceLogic mPKAudience;

		/// <summary>
		/// 战斗音乐缓存
		/// </summary>
		bool mCacheBattleMusicState;

		/// <summary>
		/// 场景名
		/// </summary>
		string mSceneName;

		/// <summary>
		/// 位置
		/// </summary>
		Vector3 mPosition;

		/// <summary>
		/// 旋转
		/// </summary>
		Vector3 mRotation;

        /// <summary>
        /// 赛斗结束回调
        /// </summary>
        public Action<PKFinishTypeEnum> OnPKFinishedCB;

        /// <summary>
        /// This token is registered with the camera's pause set. It is created with the object, so
        /// CameraPause works even before Init, and the same instance must be used to both add and
        /// remove the pause.
        /// </summary>
        BoolTrue  internalTure = new BoolTrue();
        #endregion

        #region Functions - Outer

        public PKSystem_BaseLogic() { }

		/// <summary>
		/// 初始化
		/// </summary>
		public void Init()
		{
			// These handle instances are later added to and removed from TimeManager and
			// InputSolutionModule. They must exist before PauseOtherModules or PauseInput, and
			// must not be replaced between a pause and its recovery, or the recovery would remove
			// a different token.
			mTimeStopHandle = new BoolTrue ();
			inputDisable = new BoolTrue ();
		}

		/// <summary>
		/// 初始化赛斗上下文
		/// </summary>
		public void InitPKContext(PKContext pkContext, PKSystem_AudienceLogic audience)
		{
			mPKContext = pkContext;
			mPKAudience = audience;
			// The countdown restarts from this limit on every InitCombatUpdate.
			mLimitMaxTime = mPKContext.PKLimitTime;
		}

		/// <summary>
		/// 销毁
		/// </summary>
		public void Dispose()
		{
			// Destroys the arena instance, then disposes every self, rival and audience character.
			// Only rivals flagged IsDynamicCreate also have their actor destroyed through
			// ActorMgr, so actors that existed before the duel remain in the world.
			DestroyCombatArea ();
			for (int i =0; i < mPKContext.SelfCharacterList.Count; i++) {
				PKCharacter selfPlayer = mPKContext.SelfCharacterList [i];
				selfPlayer.Dispose ();
			}
			for (int i =0; i < mPKContext.RivalCharacterList.Count; i++) {
				PKCharacter rivalPlayer = mPKContext.RivalCharacterList [i];
				rivalPlayer.Dispose ();
				if (rivalPlayer.IsDynamicCreate) {
					Cyrivan.ModuleNs.Module<ActorMgr>.Self.Destroy(rivalPlayer.Actor);
				}
			}
			for (int i =0; i < mPKContext.AudienceCharacterList.Count; i++) {
				PKCharacter rivalPlayer = mPKContext.AudienceCharacterList [i];
				rivalPlayer.Dispose ();
			}
		}

		/// <summary>
		/// 玩家掉落
		/// </summary>
		public void PlayerDrop()
		{
			// Unity's integer Random.Range excludes its max, so the loss falls between
			// pkGoldDropMin and pkGoldDropMax - 1, or is exactly pkGoldDropMin when both are
			// equal.
			int deltaMoney = UnityEngine.Random.Range (mPKContext.MainRival.pkGoldDropMin, mPKContext.MainRival.pkGoldDropMax);
			// The Max keeps the balance from going below zero and the Min keeps it from rising.
			// For example, with money 50 and a loss of 80: destMoney = max(0, -30) = 0, then
			// min(50, 0) = 0, and the change is -(50 - 0) = -50.
			int destMoney = Mathf.Max (0, Module<Player>.Self.bag.Money - deltaMoney);
			destMoney = Mathf.Min (Module<Player>.Self.bag.Money, destMoney);
			int realChangeValue = -(Module<Player>.Self.bag.Money - destMoney);
			Module<Player>.Self.bag.ChangeMoney (realChangeValue);
		}

		/// <summary>
		/// 敌人掉落
		/// </summary>
		public void RivalDropReward()
		{
			// The drop scale is 1 plus whatever the PkSucceedDrop feature modifier returns for a
			// base of 1.
			float adddrop = 1 + Module<FeatureModule>.Self.ModifyFloat (FeatureType.PkSucceedDrop, 1f);
			// Items spawn 10 units opposite to gravity from the main character, which is above
			// them under normal downward gravity.
			ItemDrop[] items = Module<ItemDropManager>.Self.DropItemListByIdWithScale (mPKContext.MainRival.pkDrop, mPKContext.SelfMainCharacter.Actor.transform.position + (-Physics.gravity.normalized) * 10,adddrop);
			// A null result means nothing dropped. Otherwise each item is kept from disappearing
			// on its own and is made pickable.
			if (items != null) {
				foreach (ItemDrop i in items) {
					i.SetAutoDisappear (false);
					i.SetPickable (true);
				}
			}
		}

		/// <summary>
		/// 赚取好感值
		/// </summary>
		public void GainFavor(PKFinishTypeEnum type)
		{
			// A draw changes no favor and never reaches FavorManager.
			if (type == PKFinishTypeEnum.Draw) {
				return;
			}
			int favorDelta= 0;

			// Fail uses fail_Favor and Victory uses win_Favor. TimeOut, Teminate and any other
			// result keep a base of 0.
			if (type == PKFinishTypeEnum.Fail) {
				if (mPKContext.MainRival.fail_Favor != 0) {
					favorDelta = mPKContext.MainRival.fail_Favor;
				} 
			} else if (type == PKFinishTypeEnum.Victory) {
				if (mPKContext.MainRival.win_Favor != 0) {
					favorDelta = mPKContext.MainRival.win_Favor;
				} 
			}

			// The rounded PkFavor feature modifier, computed from the base delta, is added on top
			// of it. The sum is then sent for the main rival's actor id.
			favorDelta += Mathf.RoundToInt(Module<FeatureModule>.Self.ModifyFloat (FeatureType.PkFavor, (float)favorDelta)); 
			Module<FavorManager>.Self.GainFavorValue(mPKContext.MainRival.Actor.id, favorDelta , true);
		}

		/// <summary>
		/// 消耗体力
		/// </summary>
		public void ConsumeStamina()
		{
			// Charges one PK stamina unit, shows the remaining value in a system tip, then calls
			// SetStaminaZeroValue. RecoveryOtherModules later resets stamina to its default.
			Module<PlayerOperateModule>.Self.ConsumeStamina (OperateType.PK, 1); 
			float curItemStaminaVal = Module<PlayerOperateModule>.Self.GetStaminaValue (OperateType.PK);
			string tipPKInitStamina = string.Format ("{0}: {1}", TextMgr.GetStr (100013), curItemStaminaVal);  
			Singleton<Cyrivan.TipsNs.TipsMgr>.Instance.Send (tipPKInitStamina, TipsType.System); 

			Module<PlayerOperateModule>.Self.SetStaminaZeroValue (); 
		}

		/// <summary>
		/// 暲停输入
		/// </summary>
		public void PauseInput()
		{
			// Adds the shared inputDisable token. RecoveryInput and RecoveryOtherModules remove
			// that same token.
			Module<InputSolutionModule>.Self.AddDisable (inputDisable);
		}
		/// <summary>
		/// 恢复输入
		/// </summary>
		public void RecoveryInput()
		{
			Module<InputSolutionModule>.Self.RemoverDisable (inputDisable);
		}

		/// <summary>
		/// 清理手持物品
		/// </summary>
		public void ClearHoldItem()
		{
			Module<Player>.Self.ReleaseExtraItem ();
			Module<Player>.Self.HoldExtraItem(null);
		}

		/// <summary>
		/// 还原手持物品
		/// </summary>
		public void RecoveryHoldItem()
		{
			Module<Player>.Self.ReleaseExtraItem ();
		}
		/// <summary>
		/// 暲停战斗区域外的模块
		/// </summary>
		public void PauseOtherModules()
		{
			// -- 战斗音乐 --
			mCacheBattleMusicState = Singleton<BattleMgr>.Instance.EnableBattleMusic;
			// The previous music flag is cached so RecoveryOtherModules can put it back. Pair each
			// call with one RecoveryOtherModules, since the cache holds whatever was read here.
			Singleton<BattleMgr>.Instance.EnableBattleMusic = false;
			// --时间静止--
			Module<TimeManager>.Self.AddTimeStop (mTimeStopHandle);
			// -- 禁用交互 --
			Module<InteractBtnMgr>.Self.Enable = false;
		}

		/// <summary>
		/// 恢复战斗区域外的模块
		/// </summary>
		public void RecoveryOtherModules()
		{
			// -- 恢复输入 --
			Module<InputSolutionModule>.Self.RemoverDisable (inputDisable);
			// --恢复时间--
			Module<TimeManager>.Self.RemoveTimeStop (mTimeStopHandle);
			// --恢复体力值为默认值--
			Module<PlayerOperateModule>.Self.ResetStaminaToDefaultValue ();
			// --恢复交互--- 
			Module<InteractBtnMgr>.Self.Enable = true;
			// --退出战斗
			Singleton<BattleMgr>.Instance.Exit();
			// -- 恢复战斗音乐 --
			Singleton<BattleMgr>.Instance.EnableBattleMusic = mCacheBattleMusicState;
		}
		/// <summary>
		/// 初始化所有角色的HP
		/// </summary>
		public void InitCharactersHP()
		{
			// StoreHP runs before InitPKHP, so the pre-duel HP is what RestoreCharactersHP puts
			// back. Characters in AudienceCharacterList are not touched.
			for (int i =0; i < mPKContext.SelfCharacterList.Count; i++) {
				PKCharacter member = mPKContext.SelfCharacterList [i];
				member.StoreHP ();
				member.InitPKHP ();
			}
			for (int i =0; i < mPKContext.RivalCharacterList.Count; i++) {
				PKCharacter member = mPKContext.RivalCharacterList [i];
				member.StoreHP ();
				member.InitPKHP ();
			}
		}

		/// <summary>
		/// 恢复所有角色的HP
		/// </summary>
		public void RestoreCharactersHP()
		{
			// Relies on StoreHP from InitCharactersHP having run for these same characters.
			for (int i =0; i < mPKContext.SelfCharacterList.Count; i++) {
				PKCharacter member = mPKContext.SelfCharacterList [i];
				member.RestoreHP ();
			}
			for (int i =0; i < mPKContext.RivalCharacterList.Count; i++) {
				PKCharacter member = mPKContext.RivalCharacterList [i];
				member.RestoreHP ();
			}
		}

		/// <summary>
		/// 存储阵营
		/// </summary>
		public void StoreCharactersFaction()
		{
			// The saved faction ids are put back by RestoreCharactersFaction. This matters because
			// RivalsToBattleMode overwrites rival factions.
			for (int i =0; i < mPKContext.SelfCharacterList.Count; i++) {
				PKCharacter member = mPKContext.SelfCharacterList [i];
				member.StoreFactionId ();
			}
			for (int i =0; i < mPKContext.RivalCharacterList.Count; i++) {
				PKCharacter member = mPKContext.RivalCharacterList [i];
				member.StoreFactionId ();
			}
		}

		/// <summary>
		/// 恢复阵营
		/// </summary>
		public void RestoreCharactersFaction()
		{
			for (int i =0; i < mPKContext.SelfCharacterList.Count; i++) {
				PKCharacter member = mPKContext.SelfCharacterList [i];
				member.RestoreFactionId ();
			}
			for (int i =0; i < mPKContext.RivalCharacterList.Count; i++) {
				PKCharacter member = mPKContext.RivalCharacterList [i];
				member.RestoreFactionId ();
			}
		}
		/// <summary>
		/// 改变PK次数逻辑
		/// </summary>
		/// <param name="actorId">Actor Id</param>
		public void ChangePKCountLogic(int actorId)
		{
			Module<PKSystem>.Self.Accumulate (actorId);
		}

		/// <summary>
		/// 所有的对手Ai开关
		/// </summary>
		public void RivalsEnableBehavior(bool toggle)
		{
			for (int i =0; i < mPKContext.RivalCharacterList.Count; i++) {
				PKCharacter member = mPKContext.RivalCharacterList [i];
				if (toggle) {
					member.EnableAI ();
				} else {
					member.DisableAI ();
				}
			}
		}

		/// <summary>
		/// 清除对手的威胁列表
		/// </summary>
		public void RivalsRemoveThreat()
		{
			for (int i =0; i < mPKContext.RivalCharacterList.Count; i++) {
				PKCharacter member = mPKContext.RivalCharacterList [i];
				member.RemoveThreat ();
			}
			// After the list pass, the main rival's threat is also cleared explicitly.
			mPKContext.MainRival.RemoveThreat ();
		}

		/// <summary>
		/// 初始化观众
		/// </summary>
		public void InitAudiences(PKSystem_AudienceLogic audienceLogic)
		{
			for (int i =0; i < mPKContext.RivalCharacterList.Count; i++) {
				PKCharacter character = mPKContext.RivalCharacterList [i];

				// Only rival entries flagged IsAudience become spectators here. Fighting rivals
				// join the spectators later in CombatUpdate, if they are knocked out while more
				// than one rival exists.
				if (character.IsAudience) {
					audienceLogic.AddAudience (character.Actor);
				}
			}

			// 添加玩家自己的跟随者
			Module<Player>.Self.TraversalFollower((actor)=>{
				// Followers are added as spectators, except for null entries and the main rival's
				// actor.
				if(actor != null && !actor.Equals(mPKContext.MainRival.Actor)){
					audienceLogic.AddAudience(actor);
				}
			});
		}

		/// <summary>
		/// 所有的对手进入战斗模式
		/// </summary>
		public void RivalsToBattleMode()
		{
			for (int i =0; i < mPKContext.RivalCharacterList.Count; i++) {
				var member = mPKContext.RivalCharacterList [i];
				if (!member.IsAudience) {
					// Each non-audience rival gets faction 10 and is registered with BattleMgr
					// against the self main character in both directions, each with 100. Audience
					// rivals keep their faction.
					member.Actor.factionId = 10;
					BattleMgr.Instance.Add (mPKContext.SelfMainCharacter.Actor, member.Actor, 100);
					BattleMgr.Instance.Add (member.Actor, mPKContext.SelfMainCharacter.Actor, 100);
				}
			}
		}


		/// <summary>
		/// 切换摄像机动画
		/// </summary>
		public IEnumerator CameraCustomTween(Transform beginDummyPoint, Transform endDummyPoint)
		{
			// The camera snaps to the start point first, so the tween always begins from a known
			// pose.
			CameraManager.Instance.SourceTransform.position = beginDummyPoint.position;
			CameraManager.Instance.SourceTransform.rotation = beginDummyPoint.rotation;


			bool animFinished = false;
			// This is a 0.7 s sine-eased move and turn in world space. The onComplete flag lets
			// the coroutine finish only after the tween ends.
			Go.to (CameraManager.Instance.SourceTransform, 0.7f, new GoTweenConfig ()
				.position (endDummyPoint.position, isLocal: false)
				.rotation (endDummyPoint.rotation, isLocal: false)
				.setEaseType (GoEaseType.SineInOut)
				.onComplete ((p) => {
					animFinished = true;
				})
			);


			yield return new WaitUntil(()=>{
				return animFinished;
			});
		}
		/// <summary>
		/// 相机暂停 & 恢复
		/// </summary>
		public void CameraPause(bool isPause)
		{
            // Adds or removes the same internalTure token, so each pause must be matched by a
            // false call on this object.
            if (isPause)
                CameraManager.Instance.AddCameraPause(internalTure);
            else
                CameraManager.Instance.RemoveCameraPause(internalTure);
        }

        /// <summary>
        /// 摄像机开始聚焦
        /// </summary>
        public void CameraStartFocus(Transform focusPoint, bool lerp)
        {
            CameraManager.Instance.SendArgumentsToComponent("StartFocus", new CameraStartFocusArg().StartFocusConf(lerp, focusPoint.position, focusPoint.rotation));
        }

        /// <summary>
        /// 摄像机停止聚焦
        /// </summary>
        public void CameraStopFocus(bool lerp)
        {
            // Sends StopFocusConf through the StartFocus channel, together with a direction equal
            // to the camera's current backward vector.
            CameraManager.Instance.SendArgumentsToComponent("StartFocus", new CameraStartFocusArg().StopFocusConf(lerp),
                new CameraSpecifiedDirectionArg(){Direction = -CameraManager.Instance.SourceTransform.forward});
        }

		/// <summary>
		/// 所有的PK角色 做出动作
		/// </summary>
		public void CharactersPKDoAction(PKCharacter.PKDoActionTypeEnum type, float bubbleTime = 2)
		{

			// The mapping works as follows: Win gives self Win and rivals Lose; Lose gives self
			// Lose and rivals Win; Surrender gives self Win and rivals Surrender; Draw and any
			// other type pass unchanged to both sides.
			PKCharacter.PKDoActionTypeEnum selfType = type;
			PKCharacter.PKDoActionTypeEnum rivalType = type;
			if (type == PKCharacter.PKDoActionTypeEnum.Surrender) {
				selfType = PKCharacter.PKDoActionTypeEnum.Win;
			}

			if (type == PKCharacter.PKDoActionTypeEnum.Win) {
				rivalType = PKCharacter.PKDoActionTypeEnum.Lose;
			} else if (type == PKCharacter.PKDoActionTypeEnum.Lose) {
				rivalType = PKCharacter.PKDoActionTypeEnum.Win;
			} else if (type == PKCharacter.PKDoActionTypeEnum.Draw) {
				rivalType = PKCharacter.PKDoActionTypeEnum.Draw;
			}

			for (int i =0; i < mPKContext.RivalCharacterList.Count; i++) {
				PKCharacter member = mPKContext.RivalCharacterList [i];
				member.PKDoAction (rivalType, bubbleTime);
			}
			// Only the self main character acts, not the rest of SelfCharacterList.
			mPKContext.SelfMainCharacter.PKDoAction (selfType, bubbleTime);
		}

		/// <summary>
		/// lerp场景内操作的元素到Dummy点
		/// </summary>
		public IEnumerator SceneElementsToDummyPoint()
		{
			Vector3 pos = mPKContext.CombatAreaConf.playerDummyPoint.position;
			Vector3 rot = mPKContext.CombatAreaConf.playerDummyPoint.rotation.eulerAngles;
			// Moves the player into the Main scenario at the arena's player dummy point, then
			// waits frame by frame until loading ends before placing the camera.
			Cyrivan.ModuleNs.Module<ScenarioModule>.Self.TransferToScenario("Main", pos, rot);
			while (Cyrivan.ModuleNs.Module<ScenarioModule>.Self.Loading) 
				yield return null;

			CameraManager.Instance.SourceTransform.position = mPKContext.CombatAreaConf.cameraOriginDummyPoint.position;
			CameraManager.Instance.SourceTransform.rotation = mPKContext.CombatAreaConf.cameraOriginDummyPoint.rotation;

			// dummyIndex advances only for fighters. With rivals [A, audience B, C], A takes point
			// 0 and C takes point 1.
			for (int i =0, dummyIndex = 0; i < mPKContext.RivalCharacterList.Count; i++) {
				PKCharacter rival = mPKContext.RivalCharacterList [i];
				if (rival.IsAudience) {
					continue;
				}
				// Throws when there are more fighting rivals than configured rival dummy points.
				if (mPKContext.CombatAreaConf.rivalDummyPoints.Length <= dummyIndex) {
					throw new IndexOutOfRangeException ("战场对手Dummy点越界，请检查配置!");
				}
				Transform dummy = mPKContext.CombatAreaConf.rivalDummyPoints [dummyIndex];
				// The transfer is retried every frame until the actor accepts the action, so this
				// coroutine does not continue past a rival that never accepts it.
				while (!rival.Actor.TryDoAction (Cyrivan.ACT.ACType.Transfer, Cyrivan.ACT.ACTransferPara.Construct ("Main", dummy.position, dummy.eulerAngles)))
					yield return null;

				dummyIndex++;
			}
		}
			
		/// <summary>
		/// 存储场景元素的Transform信息
		/// </summary>
		public void StoreSceneElementsTransform()
		{
			// The scene name and the player's position and rotation are what
			// RestoreSceneElementsTransform transfers back to. Call this before
			// SceneElementsToDummyPoint moves anyone.
			mSceneName = ScenarioModule.Self.CurrentScenarioName;
			mPosition = Cyrivan.ModuleNs.Module<Player>.Self.GamePos;
			mRotation =  Cyrivan.ModuleNs.Module<Player>.Self.GameRot.eulerAngles;

			for (int i =0; i < mPKContext.SelfCharacterList.Count; i++) {
				PKCharacter member = mPKContext.SelfCharacterList [i];
				member.StoreTransform ();
			}

			for (int i =0; i < mPKContext.RivalCharacterList.Count; i++) {
				PKCharacter member = mPKContext.RivalCharacterList [i];
				member.StoreTransform ();
			}

			// 暂存相机位置
			StoreCamera ();
		}

		/// <summary>
		/// 恢复场景元素的Transform信息
		/// </summary>
		public IEnumerator RestoreSceneElementsTransform()
		{
			// 返回场景
			ScenarioModule.Self.TransferToScenario (mSceneName, mPosition, mRotation);

			// Characters are restored only after the scene load has finished.
			while (ScenarioModule.Self.Loading) {
				yield return null;
			}


			// 恢复角色位置
			for (int i =0; i < mPKContext.SelfCharacterList.Count; i++) {
				PKCharacter member = mPKContext.SelfCharacterList [i];
				// Each character's restore is awaited in turn: the self side first, then rivals,
				// and the camera last.
				yield return member.RestoreTransform ();
			}

			for (int i =0; i < mPKContext.RivalCharacterList.Count; i++) {
				PKCharacter member = mPKContext.RivalCharacterList [i];
				yield return member.RestoreTransform ();
			}
			// 恢复摄像机位置
			RestoreCamera ();
		}

		/// <summary>
		/// 开始新一轮的战斗初始化
		/// </summary>
		public void InitCombatUpdate()
		{
			// Resets the countdown to the full limit and keeps the HP outcome checks off until
			// StartCombatUpdate is called.
			mMarkGameTimeSpan = mLimitMaxTime;
			mBattleHPListener = false;

			// The UI timer is refreshed only when a PKSystemCtr instance exists.
			if (PKSystemCtr.Instance != null) {
				PKSystemCtr.Instance.RefreshTime (mLimitMaxTime);
			}
		}

		/// <summary>
		/// 开始战斗监控
		/// </summary>
		public void StartCombatUpdate()
		{
			mBattleHPListener = true;
		}

		/// <summary>
		/// 更新战斗
		/// </summary>
		public void CombatUpdate()
		{
			// 己方
			foreach (PKCharacter member in mPKContext.SelfCharacterList) {
				if (member.IsDied) {
					break;
				}
				if (member.IsAudience) {
					break;
				}
				// A self member at zero HP is marked died. The side's loss is judged below from
				// CurrentSelfFactionHPPercentage.
				if (member.HpPercentage <= 0) {
					member.Died ();
				}
			}

			// 敌方
			foreach (PKCharacter member in mPKContext.RivalCharacterList) {
				if (member.IsDied) {
					continue;
				}
				if (member.IsAudience) {
					continue;
				}
				if (member.HpPercentage <= 0) {
					// With more than one rival, a knocked-out rival leaves the fight, joins the
					// spectators and stops colliding with the arena bounds. A single rival is only
					// marked died.
					if (mPKContext.RivalCharacterList.Count > 1) {
						member.ExitPK ();
						mPKAudience.AddAudience (member.Actor);
						member.Actor.IgnoreCollision (mPKContext.CombatAreaConf.boundsCollider, true);
					}

					member.Died ();
				}
			}

			// -- 战斗时间监控 -- 
			if (PKSystemCtr.Instance != null) {
				if (mMarkGameTimeSpan != null) {
					// Subtracts this frame's time as game milliseconds: Time.deltaTime ×
					// MillisPerSecond, truncated to int. The countdown only advances while a
					// PKSystemCtr instance exists.
					mMarkGameTimeSpan = mMarkGameTimeSpan.Value.Subtract (new GameTimeSpan (0, 0, 0, 0, (int)(Time.deltaTime * GameDateStandard.Instance.MillisPerSecond)));
					PKSystemCtr.Instance.RefreshTime (mMarkGameTimeSpan.Value);
					// At zero, TimeOut is reported once. Nulling the span stops further counting
					// until InitCombatUpdate sets it again.
					if (mMarkGameTimeSpan.Value <= GameTimeSpan.Zero) {
						if (OnPKFinishedCB != null) {
							OnPKFinishedCB (PKFinishTypeEnum.TimeOut);
						}
						mMarkGameTimeSpan = null;
					}
				}
			}
			// -- 战斗HP监控 --
			if (mBattleHPListener) {
				// 自己是否死亡
				if (mPKContext.CurrentSelfFactionHPPercentage <= 0) {
					// The self side is checked before the rival side. Each report turns the HP
					// listener off, so later frames report nothing more.
					if (OnPKFinishedCB != null) {
						OnPKFinishedCB (PKFinishTypeEnum.Fail);
					}
					mBattleHPListener = false;
				}
				// 当前的对手是否死亡
				if (mPKContext.CurrentRivalFactionHPPercentage <= 0) {
					if (OnPKFinishedCB != null) {
						OnPKFinishedCB (PKFinishTypeEnum.Victory);
					}
					mBattleHPListener = false;
				}
			}
		}

		/// <summary>
		/// 强制终结战斗
		/// </summary>
		public void ForceTeminateCombat()
		{
			// Reports Teminate through the same callback used for the natural outcomes. No state
			// here is reset.
			if (OnPKFinishedCB != null) {
				OnPKFinishedCB (PKFinishTypeEnum.Teminate);
			}
		}

		#endregion

		#region Functions - Inner

		/// <summary>
		/// 建立战场
		/// </summary>
		public void BuildCombatArea()
		{
			// Without a main rival, only an error is logged and this call leaves CombatAreaConf
			// unset.
			if (mPKContext.MainRival == null) {
				Debug.LogError ("构建战场信息失败,请检查主NPC是否没有配!");
				return;
			}

			// Loads the arena prefab from Resources using the path in the main rival's PK config,
			// instantiates it under TransRoot, and keeps its CombatAreaConf, which supplies the
			// dummy points and the bounds collider.
			GameObject prefab = Resources.Load<GameObject> (mPKContext.MainRival.PK_MultiConfInfo.pk_CombatConf);

			GameObject inst = UnityEngine.Object.Instantiate (prefab);
            inst.transform.parent = TransRoot.self.transform;
			mPKContext.CombatAreaConf = inst.GetComponent<CombatAreaConf> ();
		}

		/// <summary>
		/// 销毁战场
		/// </summary>
		public void DestroyCombatArea()
		{
			// Tolerates a missing context or arena, so Dispose can call it even when
			// BuildCombatArea never produced one.
			if (mPKContext != null && mPKContext.CombatAreaConf != null) {
				if (mPKContext.CombatAreaConf.gameObject != null) {
					UnityEngine.Object.Destroy (mPKContext.CombatAreaConf.gameObject);
				}
			}
		}

		/// <summary>
		/// 存储摄像机位置信息
		/// </summary>
		public void StoreCamera()
		{
			// Stores the full world matrix. RestoreCamera extracts only its translation and
			// rotation, with the camera paused while that pose is written.
			mPKContext.CameraMatrix = CameraManager.Instance.SourceTransform.localToWorldMatrix;
		}

		/// <summary>
		/// 恢复摄像机位置信息
		/// </summary>
		public void RestoreCamera()
		{
			CameraManager.Instance.Pause = true;
			CameraManager.Instance.SourceTransform.position = com.spacepuppy.Utils.MatrixUtil.GetTranslation(mPKContext.CameraMatrix);
			CameraManager.Instance.SourceTransform.rotation = com.spacepuppy.Utils.MatrixUtil.GetRotation(mPKContext.CameraMatrix);
			CameraManager.Instance.Pause = false;
		}

		#endregion
	}
}
