/*
 * Starts and ends the cow-catching mini game through a screen fade. The player's interaction
 * through PlayerTarget (after a stamina check) and the CatchCowEnter event both start a fade-in,
 * but only while MiniGameMgr has no current game. That fade-in carries CatchCowUserData with data
 * 0. OnMaskEvent reacts to each fade state change by branching on that data: 0 prepares the game
 * at FadeKeep and enters it at Max, and 1 prepares and runs the exit at FadeKeep, then pops the
 * input solution and UI state at Max. Every subscription made in Awake is removed again in
 * OnDestroy.
 */
using System.Linq;
using ItemAsset;
using Cyrivan;
using Cyrivan.ItemSystem;
using Cyrivan.ModuleNs;
using Cyrivan.NminiGamesNs;
using Cyrivan.PlayerOperateNs;
using Cyrivan.ScreenMaskNs;
using Cyrivan.SkEntityNs;
using Cyrivan.TipsNs;
using UnityEngine;

namespace Cyrivan.NminiGamesNs
{
    /// <summary>
    /// RequireComponent makes Unity add a PlayerTarget next to this component, so the GetComponent
    /// call in Awake always has one to find.
    /// </summary>
    [RequireComponent(typeof(PlayerTarget))]
    public class CatchCowInteraction : MonoBehaviour
    {
        [HeaderAttribute("摄像机位置")]
        [SerializeField]
        private Transform CamTrans;
        [HeaderAttribute("绳套位置")]
        [SerializeField]
        private Transform RopeTrans;
        [HeaderAttribute("拉牛目标位置")]
        [SerializeField]
        private Transform PullTrans;
        /// <summary>
        /// Passed as the second argument of every fade-in started here, and again to EnterGame once
        /// the screen reaches Max.
        /// </summary>
        [SerializeField]
        private float DelayMaskTime;
        
        private PlayerTarget playerTarget;

        private void Awake()
        {
            playerTarget = GetComponent<PlayerTarget>();
            playerTarget.eventor += Handler;
            MiniGameEventMgr.Instance.SubscribeEvent(EEventType.CatchCowEnter, EnterCatchGame);
            // FadeMask is a shared singleton, so this handler runs for every fade in the scene;
            // OnMaskEvent filters them by their user data.
            FadeMask.Instance.StateChangedEvent += OnMaskEvent;
        }

        void EnterCatchGame(EventArg arg)
        {
            if (MiniGameMgr.Self.CurGame == null)
            {
                // Data 0 tags this fade as an entry, and OnMaskEvent branches on it once the fade
                // changes state.
                FadeMask.Instance.FadeIn(0, DelayMaskTime, TextMgr.GetStr(100407), true, -1, new CatchCowUserData { data = 0 });
            }
        }

        private void OnDestroy()
        {
            if (playerTarget != null)
            {
                // playerTarget can be null here if the object is destroyed before Awake finished
                // assigning it.
                playerTarget.eventor -= Handler;
            }
            MiniGameEventMgr.Instance.UnsubscribeEvent(EEventType.CatchCowEnter, EnterCatchGame);
            FadeMask.Instance.StateChangedEvent -= OnMaskEvent;
        }

        private void Handler(PlayerTarget.TriggerEventArg arg)
        {
            if (MiniGameMgr.Self.CurGame == null)
            {
                //修改玩家体力
                if (PlayerOperateModule.Self.CheckStaminaAndSendTooltip(OperateType.CatchCow, 1))
                {
                    // Stamina is consumed only after the check for the same operation and amount
                    // has passed, so a failed check never takes stamina.
                    PlayerOperateModule.Self.ConsumeStamina(OperateType.CatchCow, 1, 1);
                    FadeMask.Instance.FadeIn(0, DelayMaskTime, TextMgr.GetStr(100407), true, -1, new CatchCowUserData { data = 0 });
                }
                else
                {
                    // On failure no fade is started, so the game is not entered.
                    TipsMgr.Instance.Send(TextMgr.GetStr(100426), TipsType.System);
                }

            }
        }

        private void OnMaskEvent(FadeState state)
        {
            // The as-cast yields null when the current fade was started with other user data, and
            // the handler then returns, so only fades tagged with CatchCowUserData drive this
            // game.
            var data=FadeMask.Instance.UserData as CatchCowUserData;
            if(null==data){return;}
            var type = data.data;
            if (state == FadeState.FadeKeep)
            {
                switch (type)
                {
                    case 0:
                        // Data 0 at FadeKeep: the camera and rope objects are handed over while
                        // the screen is still covered.
                        CatchCowAdaptor.Instance.ReadyEnterGame(CamTrans.gameObject,RopeTrans.gameObject);
                        break;
                    case 1:
                        // Data 1 marks an exit fade, which is not started in this class; ReadyExit
                        // runs before ExitGame.
                        CatchCowAdaptor.Instance.ReadyExit();
                        CatchCowAdaptor.Instance.ExitGame();
                        break;
                    default:
                        break;
                }

            }
            else if (state == FadeState.Max)
            {
                switch (type)
                {
                    case 0:
                        // Entry finishes at Max with the rope, pull target and the same delay used
                        // for the fade.
                        CatchCowAdaptor.Instance.EnterGame(RopeTrans.gameObject,PullTrans.gameObject,DelayMaskTime);
                        break;
                    case 1:
                        // The input solution is popped before the UI state, which undoes the
                        // game's input and UI setup once the exit fade reaches Max.
                        Module<Cyrivan.InputSolutionNs.InputSolutionModule>.Self.Pop();
                        Cyrivan.UISystemNs.UIStateMgr.Instance.PopState();
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
