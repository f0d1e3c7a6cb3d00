/*
 * Runs the swing engagement with one NPC. InitGame creates a holder object with the SwingGame
 * under it and stores the camera pose. StartGame hides the real player and NPC, focuses the
 * camera, loads the NPC's swing row and hands the game to MiniGameMgr. When the swing controller
 * reports its last round, OnSwingGameEnd picks a happy or unhappy closing dialog, and the end of
 * that conversation (cid 804) calls EndGame and releases the camera. ExitGame undoes StartGame's
 * UI, object and visibility changes and destroys the holder.
 */
using Cyrivan.NminiGamesNs;
using System;
using UnityEngine;
using Cyrivan.MessageSystem;
using Cyrivan;
using Cyrivan.CameraSystemNs;
using Cyrivan.ModuleNs;
using Cyrivan.Conversations;
using Cyrivan.NpcRepositoryNs;
using Cyrivan.Objs;

namespace Cyrivan.EngagementsNs.GameNs
{
    public class SwingGameRunner : EngagementGameRunner
    {
        public override EngagementGameManager.GameType GameType
        {
            get
            {
                return EngagementGameManager.GameType.Swing;
            }
        }

        /// <summary>
        /// Always null here; the result is instead folded into valueChange by EndGameInternal.
        /// </summary>
        public override EngagementGameResult Result
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Taken from the SwingGame in StartGame and null until then, which is why both score reads
        /// check it first.
        /// </summary>
        public SwingForceCtr Ctr { get; private set; }

        GameObject parent;
        SwingGame game;
        Vector3 camPos;
        Vector3 camRot;
        SwingGameData gameData;
        /// <summary>
        /// Last score copied from Ctr, read by OnSwingGameEnd to choose the dialog and by
        /// EndGameInternal to change the value.
        /// </summary>
        int Score;
        /// <summary>
        /// Visibility tokens: StartGame passes each to AddVisible and ExitGame passes it to
        /// RemoveVisible, so the same instance must survive between the two calls for the hide to
        /// be lifted.
        /// </summary>
        private BoolFalse npcHide = new BoolFalse();
        private BoolFalse hidePlayer = new BoolFalse();

        public override void ExitGame()
        {
            // Undoes StartGame's side effects; destroying the holder also removes the swing prefab
            // spawned under it, whose OnDestroy cancels its pending delayed tasks.
            Cyrivan.MessageSystem.MessageManager.Instance.Dispatch("PopUiState", null, DispatchType.IMME, 2.0f);
            Singleton<ActiveObjsMgr>.Instance.Active("SwingInMain", true);

            if (parent != null)
            {
                GameObject.Destroy(parent);
            }

            Module<Player>.Self.actor.RemoveVisible(hidePlayer);
            NpcActor.RemoveVisible(npcHide);
        }
        public override void ResetGame()
        {
            
        }

        /// <summary>
        /// Must run before StartGame, because it creates the game object that StartGame fills in.
        /// The holder takes pos and rot, so the prefab is placed relative to it; camPos and camRot
        /// are only stored for StartGame's camera focus.
        /// </summary>
        internal void InitGame(Vector3 pos, Vector3 rot, Vector3 camPos, Vector3 camRot)
        {
            parent = new GameObject("SwingGame");
            parent.transform.position = pos;
            parent.transform.eulerAngles = rot;
            this.camPos = camPos;
            this.camRot = camRot;
            game = new SwingGame(parent.transform);
        }

        public override void StartGame()
        {
            Module<UIGuideModule>.Self.TryActivate(UIGuideModule.GuideType.Swing, null);

            Singleton<ActiveObjsMgr>.Instance.Active("SwingInMain", false);

            MessageSystem.MessageManager.Instance.Dispatch("EngagementGameUI"
                , new object[] { GameType, this }, DispatchType.IMME, 2.0f);

            // The camera rotation is kept as Euler angles and converted here for the focus
            // arguments.
            var qu = Quaternion.Euler(camRot);
            CameraManager.Instance.SendArgumentsToComponent("StartFocus",
                new object[]
                {
                    (new CameraStartFocusArg()).StartFocusConf(false, camPos, qu, null)
                });

            // Removed first so that a handler left from an earlier run does not fire for this
            // run's dialog; ShowDialog adds it again.
            Module<ConversationManager>.Self.Eventor -= OntalkEnd;

            Module<Player>.Self.actor.AddVisible(hidePlayer);
            NpcActor.AddVisible(npcHide);

            game.player = Module<Player>.Self.actor;
            game.npc = NpcActor;

            // The NPC's swing id selects the table row. The row's bubble properties each pick a
            // random id at the moment InitData reads them, so each run may show different bubbles.
            int swingId = Module<NpcRepository>.Self.GetSwingId(NpcActor.id);
            gameData = SwingGameData.GetDrawLinePatternById(swingId);

            Ctr = game.ctr;

            Ctr.InitData(gameData.ForceMin, gameData.ForceMax, gameData.MatchAngleDelta, gameData.MatchTime, gameData.FlyAngle, gameData.GameTime, gameData.BubbleBegin, gameData.BubbleSecondRound);
            Module<MiniGameMgr>.Self.Enter(game);
            game.OnMiniGameEnd += OnSwingGameEnd;
        }

        /// <summary>
        /// Builds the dialog from the unit string "&lt;id&gt;_0", optionally sets its customized
        /// string, and queues it for the NPC under conversation id cid. OntalkEnd is subscribed
        /// here so that the end of that conversation is noticed.
        /// </summary>
        void ShowDialog(int id,int cid, string replaceStr = null)
        { 
            DialogOne obj = DialogUnit.GetDialogOneFromUnitStr(id + "_0");
            if(!string.IsNullOrEmpty(replaceStr))
            {
                obj.CurrentData.customizedStr = replaceStr;
            }

            Module<ConversationManager>.Self.Eventor += OntalkEnd;
            Module<ConversationManager>.Self.AddConversationToCache(obj, NpcActor, false, cid);
        }

        void OntalkEnd(ConversationManager.Args arg)
        {
            // Only the end of conversation 804, the one ShowDialog opens after the game, finishes
            // the engagement. The handler unsubscribes itself first so it runs once.
            if (arg.type == ConversationManager.Args.EType.End && arg.curCId == 804)
            {
                Module<ConversationManager>.Self.Eventor -= OntalkEnd;
                EndGame();
                CameraManager.Instance.SendArgumentsToComponent("StartFocus",
                                    new object[]
                                    {
                                        (new CameraStartFocusArg()).StopFocusConf(false)
                                    });
            }
            else if (arg.type == ConversationManager.Args.EType.End && arg.curCId == 803)
            {
            }
        }

        void OnSwingGameEnd()
        {
            // With the two-round controller, the reachable totals are 6, 2, 1, -1, -2, -3 and -4.
            // The totals 6, 2 and 1 count as happy; -1 and -2 are unhappy by their cases, and -3
            // and -4 fall to the default with isHappy still false.
            int cid = 0;
            bool isHappy = false;
            if(Ctr != null)
            {
                Score = Ctr.Score;
            }
            switch (Score)
            {
                case -2:
                    isHappy = false;
                    break;
                case -1:
                    isHappy = false;
                    break;
                case 2:
                    isHappy = true;
                    break;
                case 1:
                    isHappy = true;
                    break;
                case 6:
                    isHappy = true;
                    break;
                default:
                    break;
            }
            if (isHappy)
            {
                // GameUtils.Random picks one dialog id from the row's happy or unhappy list.
                cid =  GameUtils.Random<int>(gameData.DialogEndHappy);
            }
            else
            {
                cid =  GameUtils.Random<int>(gameData.DialogEndUnHappy);
            }
            ShowDialog(cid, 804, "SwingGame");
        }

        protected override void EndGameInternal()
        {
            if(Ctr != null)
            {
                Score = Ctr.Score;
            }
            // Each point is worth three: a final score of 6 adds 18, and a score of -4 subtracts
            // 12.
            valueChange += Score * 3;

        }
    }
}
