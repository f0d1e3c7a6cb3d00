/*
 * Runs the game's UI as a stack of screen states, each a StateComponent found under
 * stateMachineParent and indexed by its StateType. Requests mostly arrive as MessageManager
 * messages subscribed in StartUI. They only edit the stack (stateList and currentStateType)
 * through ChangeStateInternal, PopStateInternal and PopToState. The visible change happens later
 * in Update, which compares the stack with the snapshot from the last transition and then runs
 * ExitTween and EnterTween. Those two chain the old state's exit animation, OnExit and OnPop with
 * the new state's OnPush, OnEnter and entry animation, and move game pause, time stop and player
 * invincibility from one state's BoolTrueLogic token to the other's. While a transition animates,
 * tweening stays true and input is disabled, so Update starts no further transition until it ends.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using StateNs;
using StateNs.StackState;
using StackState = StateNs.StackState;
using Cyrivan;
using Cyrivan.InputSolutionNs;
using Cyrivan.MessageSystem;
using Cyrivan.CameraSystemNs;
using Cyrivan.Missions;
using Cyrivan.UISystemNs.MainMenu;
using Cyrivan.GameFlagNs;
using Cyrivan.TipsNs;
using Cyrivan.ActorNs;
using Cyrivan.ModuleNs;
using Cyrivan.ScenarioNs;
using Cyrivan.NpcWithWalletNs;

namespace Cyrivan.UISystemNs
{
public class UIStateMgr : MonoBehaviour
{
    /// <summary>
    /// Each value other than Max indexes orderedStates, so it must match the type set on a
    /// StateComponent child. Max is both the array length and the "no state" value used by the
    /// defaults and return values.
    /// </summary>
    public enum StateType
    {
        Empty,			// 空
        EmptyNoCursor,
        Play,			// 游戏玩
        EscPanel,
        InGameMenu,		// in game menu
        DeadUI,			// dead menu
		SlotMachine,	// 老虎机
        MissionBoard,	// 悬赏栏
        Archive,        // 存档
        PlayerMarket,	// 玩家交易
        EditPlayer,		// 编辑玩家
        LevelSelect,    // 选择生存策略
        DialogChoice,   // 对话选项界面
		NpcMarket,    // NPC市场界面
        PKSystem,
		TreasureRevealer,	// 藏宝箱 凯恩
		SythnesGame,
		Storeage,	// 和NpcMarket类似
        CutScene,
		GiveGift,	// 赠送礼物
		Book,	// 图鉴兼剧本
		Mail,   //邮件
		Engagement,	// 寻访界面
        MiniFishing,    //微型钓鱼界面
        GobangGame,     // 五子棋
        HomeMenu,       // 建筑界面
		Automata,
        CreationBoard,  //创造板
        FestivalGift, //节日礼物界面
        AutomataMachine,
        GuildRank,
        SynthesisBookForCreation,
        CameraPath,        //镜头轨道
        Start,
        FarmBuilding,		//技能农场建筑
        MapStandAlone, //地图（无 PlayerMarket , 仅 TPFromMap 时使用）
        TargetInfoDisplay, // 显示被瞄准的NPC或方块信息
        EngagementGame, //寻访模拟系统
        GameResPoint,  //下载进度条
        Letter,
        MiniGame,
        CommunicateUI,
        DartGameUI, // 飞镖游戏
        ColorConfig,    //调色板
        PasswordDoor,
        BalloonGameState,
        CamCapture, // 手机拍照
        Newsstand,  //报刊亭
        HomePlugin,  //家园插件
        HomeItemDetail,  //插件详细
        DancingGame, //跳舞游戏存储
        Max
    }

    #region public

    /// <summary>
    /// Set in Awake; if several instances wake, the last one wins.
    /// </summary>
    public static UIStateMgr Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Returns null when no StateComponent child under stateMachineParent has that type, because
    /// Awake fills such gaps with Find's default.
    /// </summary>
    public StackState.StateComponent GetStateByType(StateType type)
    {
        return orderedStates[(int)type];
    }

    /// <summary>
    /// The component for the top of the stack. Until Update runs the pending transition, this can
    /// differ from what is on screen.
    /// </summary>
    public StackState.StateComponent currentState
    {
        get
        {
            return orderedStates[(int)currentStateType];
        }
    }

    public bool BlockInput
    {
        get
        {
            return currentState.blockInput;
        }
    }

    /// <summary>
    /// While true, Update only refreshes the cursor and runs neither the current state's OnUpdate
    /// nor any pending transition.
    /// </summary>
    public bool UIGuideEnable { private get; set; }

    public bool TipsUIOn { get; set; }

    // UI是否正在切换动画中
    public bool Tweening
    {
        get
        {
            return tweening;
        }
    }

    // 判断UI状态List是否不匹配，不匹配的话会有扩充动画
    public bool WaitingForStateChange
    {
        // True when the top component differs from the one last transitioned to, or when the stack
        // length changed. A stack with the same length and the same top but different entries
        // underneath does not count.
        get 
        {
            return !(orderedStates[(int)currentStateType] == lastFrameState && lastFrameStateList.Count == stateList.Count);
        }
    }

    // =============游戏开始，主角生......=============
    public void StartUI()
    {
        // Puts the default state at the bottom of the stack, where PopState cannot remove it.
        // Awake must have run first so that stateList and orderedStates exist.
        ChangeStateInternal(defaultState, null, false);
        MessageManager.Instance.Subscribe("SetCursor", (o) => { UIStateComm.Instance.SetCursor((bool)o[0]); });
        // 点击悬赏栏的悬赏
        MissionManager.GetInstance.ShowContentPanelCallBack = delegate(List<MissionContentBrief> data, int pageType, Action<MissionContentBrief> OnAccept, Action OnCancel)
        {
            MissionPageCtr.ShowMissionPage(data, (MissionPageCtr.PageType)pageType, OnAccept, OnCancel);
        };
        
        // Runs on every flag event and opens the death UI whenever the GameOver flag is set at
        // that moment.
        Singleton<GameFlag>.Instance.Eventor += arg => {
            if (Singleton<GameFlag>.Instance.HasFlag(Flag.GameOver))
            {
                ChangeStateByType(StateType.DeadUI);
            }
        };
        
        MessageManager.Instance.Subscribe("PopUiState", (o) => { PopState(); });
        MessageManager.Instance.Subscribe("EscState", (o) => { currentState.OnEsc(); });
        MessageManager.Instance.Subscribe("PopToUiState", (o) => { PopToState((StateType)o[0]); });
        MessageManager.Instance.Subscribe("ShowCommunicateChoice", (o) => { ChangeStateByType(StateType.CommunicateUI, false, o); });
        // Outside Play, this pushes Play and then the market in the same frame without tweens.
        // Update then sees only the market as the new top, and Play gets an OnPush as an
        // intermediate entry if it was not already on the stack.
        MessageManager.Instance.Subscribe("ToggleStore", o => {
            if (currentState != GetStateByType(StateType.Play))
            {
                ChangeStateByType(StateType.Play, true);
                ChangeStateByType(StateType.NpcMarket, true, o);
            }
            else
            {
                ChangeStateByType(StateType.NpcMarket, false, o);
            }
        });

        MessageManager.Instance.Subscribe("OpenMissionBoard", o => { ChangeStateByType(StateType.MissionBoard); });
        // Forwards the page only when the mission board is the top state; otherwise the message is
        // dropped.
        MessageManager.Instance.Subscribe("OpenMissionBoardPage", o => { if (currentStateType == StateType.MissionBoard) {(currentState as MissionBoardState).LoadPage((List<MissionContentBrief>)o[0], (Action<MissionContentBrief>)o[1], (Action)o[2]);} });
        MessageManager.Instance.Subscribe("ShowEmoji", o => {UIStateComm.Instance.ShowEmoji(o[0] as Transform, (int)o[1]); });
        MessageManager.Instance.Subscribe("ShowMainMenu", o => { 
            Instance.ShowMainUI((MainMenuPage)o[0]);
        });
        Singleton<TipsMgr>.Instance.TipsEvent += o => { UIStateComm.Instance.ShowMessageLabel(o); };
    
        MessageManager.Instance.Subscribe("ArchiveUI", o => { ChangeStateByType(StateType.Archive); });

        // With a true first argument, opening the editor waits for the scenario module's next load
        // end. Otherwise it opens at once with true as its argument.
        MessageManager.Instance.Subscribe("PlayerEditUI", (o) =>
        {
            if (o != null && o.Length > 0 && (bool)o[0])
            {
                Module<ScenarioModule>.Self.EndLoadEventor += new Action<ScenarioModule.Arg>(EnableEditPlayerUI);
                return;
            }
            ChangeStateByType(StateType.EditPlayer, false, new object[] { true });
        });

        MessageManager.Instance.Subscribe("PlayerEditHairUI", (o) => { ChangeStateByType(StateType.EditPlayer, false, new object[] { false }); });

        // Pushes the dialog choice state only if it is not already on top, so repeated messages
        // reuse it. The message arguments always go to the dialog choice panel.
        MessageManager.Instance.Subscribe("ShowDialogChoice", o => { if (currentState.type != StateType.DialogChoice) { ChangeStateByType(StateType.DialogChoice); } UIStateComm.Instance.dialogChoice.ShowDialogChoice(o); });
        MessageManager.Instance.Subscribe("HideDialogChoice", o => { if (currentState.type == StateType.DialogChoice) { PopState(); } });

        MessageManager.Instance.Subscribe("ShowLetter", o => { ChangeStateByType(StateType.Letter, false, o); });

        MessageManager.Instance.Subscribe("TreasureRevealerUI", o => { ChangeStateByType(StateType.TreasureRevealer); });

        // When a UI other than Empty or Play is on top, the game is not opened and the camera is
        // told to stop focusing instead.
        MessageManager.Instance.Subscribe("SythnessGame", o => { if (currentState.type != StateType.Empty && currentState.type != StateType.Play) { CameraManager.Instance.SendArgumentsToComponent("StartFocus", new object[] { new CameraStartFocusArg().StopFocusConf(true, this) }); } else { ChangeStateByType(StateType.SythnesGame); } });

        MessageManager.Instance.Subscribe("StorageUI", o => { ChangeStateByType(StateType.Storeage, false, o); });

        MessageManager.Instance.Subscribe("HomeNameEditPanel", delegate(object[] o)
        {
            UIStateComm.Instance.uiRoot.AddChild("Prefabs/HomeNameEditPanel");
        });
        MessageManager.Instance.Subscribe("ToggleCutscene", o => ToggleCutscene(o));
        // A true first argument pushes Empty. False pops whatever is on top, without checking that
        // it is Empty.
        MessageManager.Instance.Subscribe("UiEmptyState", delegate(object[] o)
        {
            if ((bool)o[0])
            {
                ChangeStateByType(StateType.Empty);
                return;
            }
            PopState();
        });

        MessageManager.Instance.Subscribe("GiveGiftUI", o => ChangeStateByType(StateType.GiveGift, false, o));
        MessageManager.Instance.Subscribe("BookUI",o => ChangeStateByType(StateType.Book,false,o)); 
        // Passes null, so the Mail component keeps whatever arguments were stored on it earlier.
        MessageManager.Instance.Subscribe("MailUI", o => ChangeStateByType(StateType.Mail, false, null));

        MessageManager.Instance.Subscribe("EngagementUI", o => UIStateComm.Instance.SetEngagementUI((bool)o[0]));
        MessageManager.Instance.Subscribe("ShowDungeonInfo", o => UIStateComm.Instance.SetDungeonUI((bool)o[0]));

        MessageManager.Instance.Subscribe("MiniGame_PK", o => ChangeStateByType(StateType.PKSystem));
        MessageManager.Instance.Subscribe("FishingUI", o => ChangeStateByType(StateType.MiniFishing));
        MessageManager.Instance.Subscribe("DartsUI", o => ChangeStateByType(StateType.DartGameUI));  
        MessageManager.Instance.Subscribe("BalloonUI", o => ChangeStateByType(StateType.BalloonGameState));
        MessageManager.Instance.Subscribe("DacingGameUI", o => ChangeStateByType(StateType.DancingGame));

        MessageManager.Instance.Subscribe("ShowGobangGame", o => ChangeStateByType(StateType.GobangGame));
        MessageManager.Instance.Subscribe("CreationBoardUI", o => ChangeStateByType(StateType.CreationBoard, false, o));

        //生存策略UI
        MessageManager.Instance.Subscribe("ShowLevelSelectorUI", o => ChangeStateByType(StateType.LevelSelect, false, o));
        MessageManager.Instance.Subscribe("ShowFestivalGiftUI", o => ChangeStateByType(StateType.FestivalGift, false, o));
        MessageManager.Instance.Subscribe("EscPanel", o => ChangeStateByType(StateType.EscPanel, false, o));
        MessageManager.Instance.Subscribe("SynthesisBookForCreation", o => ChangeStateByType(StateType.SynthesisBookForCreation, false, o));
        MessageManager.Instance.Subscribe("FarmBuildingState", o => ChangeStateByType(StateType.FarmBuilding, true, o));
        MessageManager.Instance.Subscribe("TransportMap", o => ChangeStateByType(StateType.MapStandAlone, true, o));

        // On death, removes everything above Play and opens the Esc panel with the arguments false
        // and true.
        Module<Player>.Self.OnPlayerKilled += delegate
        {
            PopToState(StateType.Play);
            ChangeStateByType(StateType.EscPanel, false, new object[] { false, true });
        };

        MessageManager.Instance.Subscribe("ActorLevelChange", delegate(object[] o)
        {
            // Only the player's own actor triggers the level-up display. The arguments are the
            // actor, two attribute groups and an int, in that order.
            if (Module<Player>.Self.actor != null && (Actor)o[0] == Module<Player>.Self.actor)
            {
                UIStateComm.Instance.PlayerLevelUp((BasicActorAttrGroup)o[1], (BasicActorAttrGroup)o[2], (int)o[3]);
            }
        });

        MessageManager.Instance.Subscribe("EngagementGameUI", o => ChangeStateByType(StateType.EngagementGame, false, o));

        MessageManager.Instance.Subscribe("MiniGameUI", o => ChangeStateByType(StateType.MiniGame, false, o));
        MessageManager.Instance.Subscribe("CamCaptureUI", o => ChangeStateByType(StateType.CamCapture, false, o));
    }

    /// <summary>
    /// Unsubscribes itself after the first call, so one deferred PlayerEditUI request opens the
    /// editor once after loading.
    /// </summary>
    private void EnableEditPlayerUI(ScenarioModule.Arg arg)
    {
        ChangeStateByType(StateType.EditPlayer, true, new object[] { true });
        Module<ScenarioModule>.Self.EndLoadEventor -= new Action<ScenarioModule.Arg>(EnableEditPlayerUI);
    }

    // 打开主界面
    public void ShowMainUI(MainMenuPage tab)
    {
        // Does nothing while a movie is playing.
        if (MoviePlayer.GetInstance.playing)
            return;
        // If the menu is already on top, switches its tab instead of pushing a second InGameMenu
        // entry.
        if (currentState.type != StateType.InGameMenu)
        {
            ChangeStateByType(StateType.InGameMenu, false, new object[] { tab });
        }
        else
        {
            currentState.GetComponent<InGameMenuState>().ChangeIndexByHotkey(tab);
        }
    }

    // 过场动画
    private void ToggleCutscene(object[] objs)
    {
        // On start, removes everything above Play when Play is on the stack, then pushes CutScene
        // and an Empty input solution. The false branch pops both, so each start must be paired
        // with one end.
        if ((bool)objs[0])
        {
            if (currentState.type != StateType.Play)
            {
                PopToState(StateType.Play);
            }
            ChangeStateByType(StateType.CutScene);
            Module<InputSolutionModule>.Self.Push(SolutionType.Empty);
        }
        else
        {
            PopState();
            Module<InputSolutionModule>.Self.Pop();
        }
    }

    /// <summary>
    /// Ignores Max and always returns Max. The call only edits the stack; the screen follows on the
    /// next Update.
    /// </summary>
    public StateType ChangeStateByType(StateType type, bool ignoreTween = false, object[] objs = null)
    {
        if (type != StateType.Max)
        {
            ChangeStateInternal(type, objs, ignoreTween);
            return StateType.Max;
        }
        return StateType.Max;
    }
    
    public StateType PopState(bool ignoreTween = false)
    {
        // Removes the top entry and returns Max.
        PopStateInternal(false);
        return StateType.Max;
    }
    
    private void PopStateInternal(bool ignoreTween = false)
    {
        SetIgnoreTween(ignoreTween);
        
        // The bottom entry is never removed. With one entry left, the pop changes nothing, though
        // the input and time checks below still run.
        if (stateList.Count > 1)
        {
            stateList.RemoveAt(stateList.Count - 1);
            currentStateType = stateList[stateList.Count - 1];
        }

        // Drops the tweeningStop input block, then re-adds it only when the new top differs from
        // the state Update last showed. A pop that returns to that state leaves input free;
        // otherwise SetTween(false) clears the block once the transition ends.
        Module<InputSolutionModule>.Self.RemoverDisable(tweeningStop);
        if(lastFrameState == null || currentStateType != lastFrameState.type)
        {
            Module<InputSolutionModule>.Self.AddDisable(tweeningStop);
        }

        CheckPauseImmediately();
    }

    [ExposeMethod]
    public virtual void PopToState(StateType newState, bool ignoreTween = false)
    {
        if (!stateList.Contains(newState))
            return;
        SetIgnoreTween(ignoreTween);

        if (stateList.Count > 1)
        {
            for (int i = stateList.Count - 1; i >= 0; i--)
            {
                if (stateList[i] != newState)
                {
                    stateList.RemoveAt(i);
                }
                else
                {
                    currentStateType = stateList[i];
                    break;
                }
            }
        }

        CheckPauseImmediately();
    }

    private void ChangeStateInternal(StateType newState, object[] objs = null, bool ignoreTween = false)
    {
        SetIgnoreTween(ignoreTween);
        // Arguments are stored on the target component before the push, and the earlier ones are
        // kept when objs is null.
        if (objs != null)
        {
            orderedStates[(int)newState].objs = objs;
        }
        // On the very first push, setting currentStateType first keeps lastActiveStateType from
        // being overwritten with the Max start value, so Awake's defaultState stays there.
        if (stateList.Count == 0)
        {
            currentStateType = newState;
        }
        // lastActiveStateType records the previous top only on a push to a different type; pops
        // never update it.
        if (currentStateType != newState)
        {
            lastActiveStateType = currentStateType;
        }
        currentStateType = newState;
        // Always appends, so pushing the type already on top adds a duplicate. Example: [Play]
        // becomes [Play, Play], the length change makes WaitingForStateChange true, and Update
        // runs OnExit and OnEnter on the same component without pop or push.
        stateList.Add(currentStateType);

        Module<InputSolutionModule>.Self.RemoverDisable(tweeningStop);
        if(lastFrameState == null || currentStateType != lastFrameState.type)
        {
            Module<InputSolutionModule>.Self.AddDisable(tweeningStop);
        }

        CheckPauseImmediately();
    }

    /// <summary>
    /// Stops game time at the moment of the request instead of waiting for Update's transition, but
    /// only when the state last shown does not already stop time. A temporary stop from an earlier
    /// request since the last Update is released first, so only the latest top holds one.
    /// EnterTween later removes that stop when a transition leaves this state for one that does not
    /// stop time.
    /// </summary>
    private void CheckPauseImmediately()
    {
        if (lastFrameState != null && !lastFrameState.TimePaused)
        {
            // 进入了
            if (timePauseTempState != null)
            {
                Module<TimeManager>.Self.RemoveTimeStop(timePauseTempState.BoolTrueLogic);
                timePauseTempState = null;
            }

            if (currentState.TimePaused)
            {
                Module<TimeManager>.Self.AddTimeStop(currentState.BoolTrueLogic);
                timePauseTempState = currentState;
            }
        }
    }

    #endregion

    #region private

    private static UIStateMgr instance = null;

    // 临时的游戏暂停状态, 用于进菜单时产生, 离开菜单时清除.
    private StackState.StateComponent timePauseTempState;
    /// <summary>
    /// The state Update last transitioned to. It is null until the first transition, which
    /// therefore skips the exit half.
    /// </summary>
    private StateComponent lastFrameState;

    /// <summary>
    /// If this is left at Max, Awake disables the component, so Update never runs transitions.
    /// </summary>
    [SerializeField]
    protected StateType defaultState = StateType.Max;
    /// <summary>
    /// Kept equal to the last entry of stateList after every change; Max until StartUI runs.
    /// </summary>
    [SerializeField]
    protected StateType currentStateType = StateType.Max;
    [SerializeField]
    protected StateType lastActiveStateType = StateType.Max;

    /// <summary>
    /// The stack of requested states, bottom first. lastFrameStateList is a copy taken when Update
    /// last started a transition, and comparing the two finds pushed and popped entries.
    /// </summary>
    protected List<StateType> stateList;
    protected List<StateType> lastFrameStateList;
    /// <summary>
    /// Indexed by (int)StateType with length Max. Entries are null for types that have no child
    /// component.
    /// </summary>
    protected StateComponent[] orderedStates;
    /// <summary>
    /// States whose exit or entry tween is still running. Each is cleared by its tween-end
    /// callback, which lets SetIgnoreTween tell whether a callback is still pending.
    /// </summary>
    protected StateComponent curExitTween;
    protected StateComponent curEnterTween;

    public GameObject stateMachineParent;
    public bool ignoreTimeScale = true;

    /// <summary>
    /// Real time at the previous Update, used for the unscaled delta when ignoreTimeScale is set.
    /// </summary>
    protected float lastTime;
    protected bool tweening = false;

    /// <summary>
    /// Rebuilt by Update for each transition, capturing that transition's old and new states. It is
    /// called with false when the exit starts and with true when the entry starts.
    /// </summary>
    protected Action<bool, bool> CommonUITween;

    /// <summary>
    /// Set when a change is requested and read by the transition Update runs later, so the last
    /// request before that Update decides whether the transition animates.
    /// </summary>
    protected bool ignoreTween = false;

    private void SetIgnoreTween(bool ignore)
    {
        // 如果取消忽略上一个状态的tween要立即关闭UI并执行回调
        if (tweening && ignore)
        {
            tweening = false;
            // Set before the callbacks run, so the EnterTween chained from the exit callback skips
            // its own animation.
            ignoreTween = ignore;
            if (curExitTween != null && curExitTween.tween.OnPopTweenEnd != null)
            {
                // The reference is saved because the callback sets curExitTween to null. The
                // handler is then cleared on the saved reference so it cannot fire again.
                StateComponent tmp = curExitTween;
                curExitTween.tween.OnPopTweenEnd();
                tmp.tween.OnPopTweenEnd = null;
            }
            if (curEnterTween != null && curEnterTween.tween.OnPushTweenEnd != null)
            {
                StateComponent tmp = curEnterTween;
                curEnterTween.tween.OnPushTweenEnd();
                tmp.tween.OnPushTweenEnd = null;
            }
        }
        ignoreTween = ignore;
    }

    /// <summary>
    /// Token passed to InputSolutionModule to disable input from a state change until the
    /// transition's SetTween(false).
    /// </summary>
    private BoolTrue tweeningStop = new BoolTrue();

    private void ExitTween(StateComponent exitTarget, bool needPop, StateComponent enterTarget, bool needPush)
    {
        // When the new state stops time and the old one did not, or there is no old state, time
        // stops before the exit animation starts.
        if(exitTarget == null || (exitTarget.TimePaused != enterTarget.TimePaused))
        {
            if(enterTarget.TimePaused)
            {
                Module<TimeManager>.Self.AddTimeStop(enterTarget.BoolTrueLogic);
            }
        }
        
        // Marks the transition as busy and disables InControl input until EnterTween finishes.
        SetTween(true);
        if (CommonUITween != null)
        {
            CommonUITween(false, ignoreTween);
        }

        if (exitTarget != null)
        {
            // The exit animates only when tweens are allowed and there is at least one TweenCfg.
            // Its end callback then runs OnExit, OnPop if the state left the stack, and the entry,
            // in that order; otherwise the same steps run immediately.
            if (!ignoreTween && exitTarget.tween != null && exitTarget.tween.TweenCfgs != null && exitTarget.tween.TweenCfgs.Count > 0)
            {
                curExitTween = exitTarget;
                exitTarget.Tween(true);
                exitTarget.tween.OnPopTweenEnd += () =>
                {
                    curExitTween = null;
                    exitTarget.OnExit();
                    if (needPop)
                    {
                        exitTarget.OnPop();
                    }
                    EnterTween(exitTarget, enterTarget, needPush);
                };
            }
            else
            {
                exitTarget.OnExit();
                if (needPop)
                {
                    exitTarget.OnPop();
                }
                EnterTween(exitTarget, enterTarget, needPush);
            }
        }
        else
        {
            EnterTween(exitTarget, enterTarget, needPush);
        }
    }

    private void EnterTween(StateComponent exitTarget, StateComponent enterTarget, bool needPush)
    {
        // Moves game pause from the old state's token to the new one. A changed setting adds or
        // removes it; when both states pause, the old token is released before the new one is
        // added.
        if (exitTarget != null)
        {
            if (enterTarget.GamePause != exitTarget.GamePause)
            {
                if (enterTarget.GamePause)
                {
                    UIStateComm.Instance.PauseGame(enterTarget.BoolTrueLogic);
                }
                else
                {
                    UIStateComm.Instance.ResumeGame(exitTarget.BoolTrueLogic);
                }
            }
            else
            {
                if (enterTarget.GamePause)
                {
                    // 如果没改变, 先呼叫上一个UI的解除, 再新增新的
                    UIStateComm.Instance.ResumeGame(exitTarget.BoolTrueLogic);
                    UIStateComm.Instance.PauseGame(enterTarget.BoolTrueLogic);
                }
            }

            // Invincibility follows the same rules as pause.
            if (enterTarget.PlayerInvincible != exitTarget.PlayerInvincible)
            {
                if (enterTarget.PlayerInvincible)
                {
                    Singleton<GameFlag>.Self.Add(Flag.Invincible, enterTarget.BoolTrueLogic);
                }
                else
                {
                    Singleton<GameFlag>.Self.Remove(Flag.Invincible, exitTarget.BoolTrueLogic);
                }
            }
            else
            {
                if (enterTarget.PlayerInvincible)
                {
                    // 如果没改变, 先呼叫上一个UI的解除, 再新增新的
                    Singleton<GameFlag>.Self.Remove(Flag.Invincible, exitTarget.BoolTrueLogic);
                    Singleton<GameFlag>.Self.Add(Flag.Invincible, enterTarget.BoolTrueLogic);
                }
            }
        }
        else
        {
            // With no previous state, only the new state's pause and invincibility are applied.
            if (enterTarget.GamePause)
            {
                UIStateComm.Instance.PauseGame(enterTarget.BoolTrueLogic);
            }

            if (enterTarget.PlayerInvincible)
            {
                Singleton<GameFlag>.Self.Add(Flag.Invincible, enterTarget.BoolTrueLogic);
            }
        }

        // When both states stop time, the stop moves to the new state's token at once. A change
        // from stopping to not stopping waits until the entry finishes, below.
        if (exitTarget != null && exitTarget.TimePaused == enterTarget.TimePaused && exitTarget.TimePaused)
        {
            Module<TimeManager>.Self.RemoveTimeStop(exitTarget.BoolTrueLogic);
            Module<TimeManager>.Self.AddTimeStop(enterTarget.BoolTrueLogic);
        }

        if (CommonUITween != null)
        {
            CommonUITween(true, ignoreTween);
        }
        if (enterTarget != null)
        {
            // Shows the cursor unless the new state locks the mouse.
            UIStateComm.Instance.SetCursor(!enterTarget.mouseLock);
            // OnPush runs only for a state newly on the stack; OnEnter and the entry Tween run
            // every time.
            if (needPush)
            {
                enterTarget.OnPush();
            }
            enterTarget.OnEnter();
            enterTarget.Tween(false);
            // With an entry animation, the transition stays busy until OnPushTweenEnd. Only then
            // are input restored and the old state's time stop released.
            if (!ignoreTween && enterTarget.tween != null && enterTarget.tween.TweenCfgs != null && enterTarget.tween.TweenCfgs.Count > 0)
            {
                curEnterTween = enterTarget;
                enterTarget.tween.OnPushTweenEnd += () =>
                {
                    curEnterTween = null;
                    SetTween(false);

                    if (exitTarget != null && exitTarget.TimePaused != enterTarget.TimePaused && !enterTarget.TimePaused)
                    {
                        Module<TimeManager>.Self.RemoveTimeStop(exitTarget.BoolTrueLogic);
                    }
                };
            }
            else
            {
                SetTween(false);
                if (exitTarget != null && exitTarget.TimePaused != enterTarget.TimePaused && !enterTarget.TimePaused)
                {
                    Module<TimeManager>.Self.RemoveTimeStop(exitTarget.BoolTrueLogic);
                }
            }
        }
        else
        {
            SetTween(false);
            if (exitTarget != null && exitTarget.TimePaused != enterTarget.TimePaused && !enterTarget.TimePaused)
            {
                Module<TimeManager>.Self.RemoveTimeStop(exitTarget.BoolTrueLogic);
            }
        }
    }
    
    private void SetTween(bool enable)
    {
        tweening = enable;

        // Disables all InControl input for the duration of a transition.
        InControl.InputManager.Enabled = !enable;

        // Only the end of a transition releases the tweeningStop block set when the state changed.
        if(!enable)
        {
            Module<InputSolutionModule>.Self.RemoverDisable(tweeningStop);
        }
    }


    // Use this for initialization
    void Awake()
    {
        instance = this;

        stateList = new List<StateType>();
        lastFrameStateList = new List<StateType>();

        // With no default state the component disables itself, so Update never runs.
        if (defaultState == StateType.Max)
            enabled = false;
        lastActiveStateType = defaultState;

        // Starts the real-time clock so that the first unscaled delta is measured from Awake.
        lastTime = Time.realtimeSinceStartup;
        List<StateComponent> children = new List<StateComponent>(stateMachineParent.GetComponentsInChildren<StateComponent>());
        orderedStates = new StateComponent[(int)(StateType.Max)];
        for (int i = 0; i < orderedStates.Length; i++)
        {
            // Find picks the first child whose type matches. A type with no child gets null, and
            // any later duplicate of a type is ignored.
            orderedStates[i] = children.Find(o =>((int)o.type == i ));
        }
    }

    void Start()
    {
        //不然抓序列化的话会多一个 clone
        UIUtils.Create();
    }

    // Update is called once per frame
    protected void Update () {
        // While the guide is on, lastTime is not advanced either, so with ignoreTimeScale the
        // first delta afterwards covers the whole skipped span.
        if (UIGuideEnable)
        {
            UIStateComm.Instance.UpdateCursor();
            return;
        }

        // Resets the temporary time-stop slot, so CheckPauseImmediately only tracks requests made
        // after this Update.
        timePauseTempState = null;
        if (currentStateType != StateType.Max)
        {
            float deltaTime = Time.deltaTime;
            // Real time keeps UI animation running while the time scale is stopped. Example:
            // lastTime 10.0 and now 10.5 give a delta of 0.5.
            if (ignoreTimeScale)
            {
                deltaTime = Time.realtimeSinceStartup - lastTime;
                lastTime = Time.realtimeSinceStartup;
            }
            orderedStates[(int)currentStateType].OnUpdate(deltaTime);

            
        }

        // 调用下一个UI的初始化
        if (!tweening && WaitingForStateChange)
        {
            // Entries removed or added below the top since the last transition get OnPop or OnPush
            // here; the old and new tops are left to ExitTween and EnterTween. Example: going from
            // [Play, A, B, C] to [Play] pops B, then A, and C is exited with needPop.
            if (lastFrameStateList.Count > stateList.Count)
            {
				for (int i = lastFrameStateList.Count - 2; i >= stateList.Count; --i)
                {
                    if (!stateList.Contains(lastFrameStateList[i]))
                    {
                        orderedStates[(int)lastFrameStateList[i]].OnPop();
                    }
                }
            }
            else
            {
                // This branch also runs when the lengths are equal. Example: going from [Play] to
                // [Play, A, B] gives A its OnPush here, while B gets it through needPush.
                for (int i = stateList.Count - 2; i >= lastFrameStateList.Count; --i)
                {
                    if (!lastFrameStateList.Contains(stateList[i]))
                    {
                        orderedStates[(int)stateList[i]].OnPush();
                    }
                }
            }

            bool needPop = false;
            bool needPush = false;
            var current = orderedStates[(int)currentStateType];
            var last = lastFrameState;
            // Captures this transition's old and new states for the shared UI check.
            CommonUITween = new Action<bool, bool>((push, ignoreTween) =>
            {
                UIStateComm.Instance.CheckCommonUI(last, current, push, ignoreTween);
            });

            // needPop is set when the old top is no longer anywhere in the stack. needPush is set
            // when the new top was nowhere in the previous snapshot, so returning to a state still
            // lower on the stack re-enters it without OnPush.
            if (lastFrameState != null && !stateList.Contains(lastFrameState.type))
            {
                needPop = true;
            }

            if (!lastFrameStateList.Contains(currentStateType))
            {
                needPush = true;
            }

            ExitTween(lastFrameState, needPop, orderedStates[(int)currentStateType], needPush);
            // Recorded as soon as the transition starts, so later requests are compared against
            // this target rather than the one still animating out.
            lastFrameState = orderedStates[(int)currentStateType];
            lastFrameStateList = new List<StateType>(stateList);
        }
        UIStateComm.Instance.UpdateCursor();
    }

    void OnDestroy()
    {
        // Clears the message manager's subscriptions when this component is destroyed, including
        // the ones StartUI registered.
        Cyrivan.MessageSystem.MessageManager.Instance.ClearAll();
    }

    #endregion
}
}
