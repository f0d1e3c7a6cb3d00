/*
 * Drives a started game through the town's mission board, the research institute and mission
 * goals, checking game state after each step. Each test opens a StartedGame in a using block,
 * enters the main scenario with EnterMain and runs frames with EngineLoop.Tick between actions and
 * their checks. Screens listens on the message manager for what the dialogue and talk-menu screens
 * are handed, so a test can read lines and choices and answer through the captured click callback.
 * Helpers build the board from a prefab under the test folder, a bare institute root, a received
 * mission 1 and a slain slime; where a test wraps its work in try/finally, the board or institute
 * it made is destroyed there even when an assertion fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Cyrivan;
using Cyrivan.ActorNs;
using Cyrivan.ArchiveNs;
using Cyrivan.ClashNs;
using Cyrivan.Conversations;
using Cyrivan.FavorSystemNs;
using Cyrivan.CameraSystemNs;
using Cyrivan.InputSolutionNs;
using Cyrivan.MailNs;
using Cyrivan.Missions;
using Cyrivan.MessageSystem;
using Cyrivan.ModuleNs;
using Cyrivan.NotebookSystem;
using Cyrivan.ScenarioNs;
using Cyrivan.UISystemNs;
using Fenbemex;
using InControl;
using RensaTia;
using UnityEngine;
using Xunit;
using static Game.Tests.StartedGame;
using Object = UnityEngine.Object;
using static Game.Tests.PlayerTests;

namespace Game.Tests
{
    // The mission board in town and the research institute, from a new game.
    public class BoardResearchTests
    {
        /// <summary>
        /// Actor id of the professor; OpenInstitute and AskForResearch both run his debut before
        /// talking to him.
        /// </summary>
        const int Professor = 4000094;
        /// <summary>
        /// Item id of the data disc: one completes the institute's opening mission, and a research
        /// costs three, as the research tests' bag counts show.
        /// </summary>
        const int Disc = 2060001;

        // What the dialogue screen is handed, and the callback a click on it calls.
        class Screens : IDisposable
        {
            /// <summary>
            /// Every line the dialogue screen was handed, oldest first; tests read the last one.
            /// </summary>
            public readonly List<string> lines = new List<string>();
            /// <summary>
            /// Entries of the latest talk menu; tests look up an entry's index by its text and pass
            /// that index to click.
            /// </summary>
            public List<string> menu;
            /// <summary>
            /// Choices that came with the latest dialogue line, or null when its payload held no
            /// string array there.
            /// </summary>
            public string[] choices;
            /// <summary>
            /// Callback of the latest menu, or of the latest dialogue line that carried one;
            /// calling it with an index acts as picking that entry.
            /// </summary>
            public Action<int> click;
            /// <summary>
            /// The handlers are held in fields so Dispose unsubscribes the very delegates that were
            /// subscribed.
            /// </summary>
            readonly Action<object[]> onDialog;
            readonly Action<object[]> onMenu;

            public Screens()
            {
                // Dialogue payload: a[0] the line, a[1] the choices, a[2] the callback; a line
                // without a callback keeps the previous click, so a click after it still answers
                // the earlier screen.
                onDialog = a => { lines.Add((string)a[0]); choices = a[1] as string[]; if (a[2] != null) click = (Action<int>)a[2]; };
                // Talk-menu payload: a[0] the entry list and a[2] the callback; a[1] is not read.
                onMenu = a => { menu = (List<string>)a[0]; click = (Action<int>)a[2]; };
                // Subscribing in the constructor means only messages sent after the Screens is
                // made are captured.
                MessageManager.Instance.Subscribe("ShowDialogChoice", onDialog);
                MessageManager.Instance.Subscribe("ShowCommunicateChoice", onMenu);
            }

            public void Dispose()
            {
                // Unsubscribing ends the capture when the using block closes; without it these
                // handlers would stay on the message manager.
                MessageManager.Instance.Unsubscribe("ShowDialogChoice", onDialog);
                MessageManager.Instance.Unsubscribe("ShowCommunicateChoice", onMenu);
            }
        }

        static void EnterMain()
        {
            // Loads the main scenario and runs two 0.02 s frames before the caller acts; the
            // leave-scene test also uses it as its way back out of the player's home.
            ScenarioModule.Self.LoadScenario(Scenes.Main);
            EngineLoop.Tick(0.02f);
            EngineLoop.Tick(0.02f);
        }

        // The board as the town scene holds it.
        static SceneItemMissionBoard Board()
        {
            string dataPath = Application.dataPath;
            // Application.dataPath points at the test project only while the prefab is loaded and
            // is put back in finally, so later loads see the usual path even if Load throws.
            Application.dataPath = Path.Combine(dataPath, "tests", "Game.Tests");
            GameObject prefab;
            try
            {
                prefab = Resources.Load<GameObject>("Dev/MissionBoard");
            }
            finally
            {
                Application.dataPath = dataPath;
            }
            GameObject board = Object.Instantiate(prefab);
            // One frame runs after instantiating before the board component is handed to the test.
            EngineLoop.Tick(0.02f);
            return board.GetComponent<SceneItemMissionBoard>();
        }

        [Fact]
        public void AtTheBoardTheArrowsChooseAPaperConfirmOpensItsPageItsAcceptStartsItsMissionAndEscGivesPlayBack()
        {
            using (new StartedGame())
            {
                EnterMain();
                SceneItemMissionBoard board = Board();
                try
                {
                    // The day's order and the professor's mission, pinned by a script.
                    SleepTillMorning();
                    // Sleeping till morning puts up the day's delivery order; pinning mission
                    // 1100329 to the board adds a second paper, so there are two papers to move
                    // between.
                    MissionManager missions = MissionManager.Self;
                    Assert.True(missions.AddMissionToSceneItem(1100329, (int)SceneItemType.MissionBoard, 1));
                    // recentDeliverOrder[0] is the order put up that morning; GetMissionBoardItem
                    // gives the seats holding a mission's paper, and [0] takes the first.
                    RensaTia.MissionBoard.BoardItem order = board.GetMissionBoardItem(missions.recentDeliverOrder[0].missionIdNo)[0].boardItem;
                    RensaTia.MissionBoard.BoardItem institute = board.GetMissionBoardItem(1100329)[0].boardItem;

                    board.GetComponent<PlayerTarget>().DoObjectAction();
                    EngineLoop.Tick(0.02f);
                    Assert.Equal(SolutionType.MissionBoard, InputSolutionModule.Self.Current);
                    Assert.True(TimeManager.Self.TimeStoped);
                    Assert.Equal("FocusTargetCamera", CameraManager.Instance.CurrentCameraControllerName);
                    Assert.Same(order, board.selectBoardItem);
                    // Presses D when the order's paper has the larger local x and A otherwise, so
                    // the test holds whichever seats the two papers were given.
                    Tap(order.transform.localPosition.x > institute.transform.localPosition.x ? Key.D : Key.A);
                    Assert.Same(institute, board.selectBoardItem);

                    // Confirm opens its page on the board's screen; Esc leaves the page, not the board.
                    MissionBoardUICtr screen = UIStateComm.Instance.UiRoot.GetComponentInChildren<MissionBoardUICtr>();
                    // Return opens the selected institute paper's page; Esc then closes only the
                    // page, and the second Return reopens it so its Accept button can be pressed.
                    Tap(Key.Return);
                    Assert.Equal("The institute", screen.transform.Find("Page/Title").GetComponent<TMPro.TextMeshProUGUI>().text);
                    Tap(Key.Escape);
                    Assert.False(screen.pageOpen);
                    Assert.Equal(SolutionType.MissionBoard, InputSolutionModule.Self.Current);
                    Tap(Key.Return);
                    // Invoking onClick stands in for a click on Accept; after a frame the mission
                    // runs and its paper is off the board.
                    screen.transform.Find("Page/Accept").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                    EngineLoop.Tick(0.02f);
                    Assert.Equal(1100329, missions.GetMissionRunning()[0].InstanceID);
                    Assert.Empty(board.GetMissionBoardItem(1100329));

                    // With no page open, Esc leaves the board, and the checks below confirm play
                    // input, game time, camera and UI state all come back.
                    Tap(Key.Escape);
                    Assert.Null(RensaTia.SceneItemManager.Self.curMissionBoard);
                    Assert.Equal(SolutionType.Gaming, InputSolutionModule.Self.Current);
                    Assert.False(TimeManager.Self.TimeStoped);
                    Assert.Equal("StandardThirdPersonCamera", CameraManager.Instance.CurrentCameraControllerName);
                    Assert.Equal(UIStateMgr.StateType.Play, UIStateMgr.Instance.currentState.type);
                    EngineLoop.Tick(0.02f);
                    // Compared with == so UnityEngine.Object's equality, under which a destroyed
                    // object equals null, decides; the screen is gone only after the extra frame
                    // above.
                    Assert.True(screen == null);
                }
                finally
                {
                    Object.Destroy(board.gameObject);
                }
            }
        }

        // The order's page.
        [Fact]
        public void TheBoardsOrderPageNamesItsVillagerAndTheCountAndItemShesAskingFor()
        {
            using (new StartedGame())
            {
                EnterMain();
                SceneItemMissionBoard board = Board();
                SleepTillMorning();
                // The count is read from the day's order, so the expected text follows whatever
                // count it drew: with 3 it is "Emily needs 3 Apple.\n\nEmily".
                int count = MissionManager.Self.recentDeliverOrder[0].itemCount;
                board.GetComponent<PlayerTarget>().DoObjectAction();
                EngineLoop.Tick(0.02f);
                // The day's order is the paper selected first, so Return opens its page.
                Tap(Key.Return);
                TMPro.TextMeshProUGUI page = UIStateComm.Instance.UiRoot.GetComponentInChildren<MissionBoardUICtr>().transform.Find("Page/Description").GetComponent<TMPro.TextMeshProUGUI>();
                Assert.Equal("Emily needs " + count + " Apple.\n\nEmily", page.text);
            }
        }

        [Fact]
        public void ThePapersComeBackWithTheSaveAndAnOrderLeftOnTheBoardIsTakenDownNextMorning()
        {
            using (new StartedGame())
            {
                EnterMain();
                SceneItemMissionBoard board = Board();
                try
                {
                    MissionManager missions = MissionManager.Self;
                    SleepTillMorning();
                    int order = missions.recentDeliverOrder[0].missionIdNo;
                    // Saves, destroys the board and runs a zero-length frame so it is gone before
                    // loading, then builds a fresh board that the saved paper must come back onto,
                    // with its model path and the board as parent.
                    Singleton<Archive>.Instance.SaveCurPlayer();
                    Object.Destroy(board.gameObject);
                    EngineLoop.Tick(0f);
                    Assert.True(Singleton<Archive>.Instance.LoadCurPlayer());
                    board = Board();
                    BoardItemSeat seat = board.GetMissionBoardItem(order)[0];
                    Assert.Equal("Mission/boardPaper/BoardPaper_commerce", seat.boardItem.ModelPath);
                    Assert.Same(board.transform, seat.boardItem.transform.parent);

                    // The order was never taken, so the next morning clears every seat and drops
                    // the mission from both the active and the running lists.
                    SleepTillMorning();
                    Assert.Empty(board.AllBoardItemSeat.FindAll(it => it.boardItem != null));
                    Assert.Null(missions.GetMissionActived().Find(it => it.InstanceID == order));
                    Assert.Null(missions.GetMissionRunning().Find(it => it.InstanceID == order));
                }
                finally
                {
                    Object.Destroy(board.gameObject);
                }
            }
        }

        // The institute opens once its mission (1100329, which the story gives) is done: taken from
        // the professor's offer page, then a data disc found.
        static void OpenInstitute(Screens screens)
        {
            // Talks to the professor, picks the institute in his menu, goes on with Next to the
            // mission page and takes the mission with Choice0, running a frame after each press.
            FavorManager.Self.DebutProcess(Professor);
            ConversationManager.Self.Talk2Npc(ActorMgr.Self.Get(Professor));
            screens.click(screens.menu.IndexOf("The institute"));
            EngineLoop.Tick(0.02f);
            UIStateComm.Instance.dialogChoice.transform.Find("Next").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            EngineLoop.Tick(0.02f);
            UIStateComm.Instance.DialogUIParent.GetComponentInChildren<MissionPageCtr>().transform.Find("Choice0").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            EngineLoop.Tick(0.02f);
            // One disc added while the mission runs meets it; the disc is not taken from the bag,
            // as the later counts of the research tests show.
            Player.Self.bag.AddItem(Disc, 1, true);
            EngineLoop.Tick(0.02f);
            Assert.True(MissionManager.Self.HasAccomplishedMission(BlueprintResearchConstants.OpenMission));
        }

        // The institute's scene root with the flag where a research shows its model.
        static GameObject Institute()
        {
            // The flag sits at local (3, 0, 4) under a root at the origin, which is the world
            // point where the research test expects the preview model.
            GameObject institute = new GameObject("science");
            GameObject flag = new GameObject("research");
            flag.transform.SetParent(institute.transform, false);
            flag.transform.localPosition = new Vector3(3, 0, 4);
            return institute;
        }

        // The player, who has met the professor, talks to him and picks Research in the menu.
        static void AskForResearch(Screens screens)
        {
            FavorManager.Self.DebutProcess(Professor);
            ConversationManager.Self.Talk2Npc(ActorMgr.Self.Get(Professor));
            // Afterwards screens holds the professor's research question and its choices, and
            // click answers it.
            screens.click(screens.menu.IndexOf("Research"));
        }

        [Fact]
        public void ResearchPaidInDiscsAdvancesEachMorningAndItsLetterTeachesTheBlueprint()
        {
            // Screens is declared second, so it is disposed first and unsubscribes before the
            // started game is torn down.
            using (new StartedGame())
            using (Screens screens = new Screens())
            {
                EnterMain();
                GameObject institute = Institute();
                try
                {
                    OpenInstitute(screens);
                    // With the disc from OpenInstitute still in the bag, four more make five;
                    // paying three leaves the two asserted below.
                    Player.Self.bag.AddItem(Disc, 4, true);
                    BlueprintResearchManager research = BlueprintResearchManager.Self;

                    AskForResearch(screens);
                    Assert.Equal("What shall we study?", screens.lines[screens.lines.Count - 1]);
                    Assert.Equal(new[] { "3 discs", "Not now" }, screens.choices);
                    // Choice 0, "3 discs", pays and prepares research of creation 100.
                    screens.click(0);
                    Assert.Equal(2, Player.Self.bag.GetItemCount(Disc));
                    Assert.Equal(BlueprintResearchManager.ResearchState.Prepare, research.curState);
                    Assert.Equal(100, research.curCreationId);
                    // The professor's last line stays on the talk screen until the player goes on.
                    EngineLoop.Tick(0.02f);
                    Assert.Equal("Then we begin.", UIStateComm.Instance.dialogChoice.transform.Find("Content").GetComponent<TMPro.TextMeshProUGUI>().text);
                    UIStateComm.Instance.dialogChoice.transform.Find("Next").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                    EngineLoop.Tick(0.02f);
                    Assert.NotEqual(UIStateMgr.StateType.DialogChoice, UIStateMgr.Instance.currentState.type);
                    EngineLoop.Tick(0.02f);

                    SleepTillMorning();
                    Assert.Equal(BlueprintResearchManager.ResearchState.Running, research.curState);
                    Assert.Equal(0.4f, research.CurShowProgress, 3);
                    // Creation 100 shows as a preview model at the flag placed by Institute.
                    SceneItemCreation model = (SceneItemCreation)RensaTia.SceneItemManager.Self.GetSceneItem(SceneItemType.Creation, 100);
                    Assert.True(model.IsPreviewModel);
                    Assert.Equal(new Vector3(3, 0, 4), model.transform.position);
                    Singleton<Archive>.Instance.SaveCurPlayer();
                    Assert.True(Singleton<Archive>.Instance.LoadCurPlayer());
                    // Progress is read from the manager fresh from the load, since the test takes
                    // BlueprintResearchManager.Self again after each load.
                    research = BlueprintResearchManager.Self;
                    Assert.Equal(0.8f, research.curProgress, 3);
                    SleepTillMorning();
                    Assert.Equal(BlueprintResearchManager.ResearchState.Finish, research.curState);
                    // Saved and loaded when done, its model still goes the next morning.
                    Singleton<Archive>.Instance.SaveCurPlayer();
                    Assert.True(Singleton<Archive>.Instance.LoadCurPlayer());
                    research = BlueprintResearchManager.Self;
                    SleepTillMorning();

                    Assert.Equal(BlueprintResearchManager.ResearchState.None, research.curState);
                    Assert.Null(RensaTia.SceneItemManager.Self.GetSceneItem(SceneItemType.Creation, 100));
                    // The letter is the newest mail, the last in MailList; the blueprint counts as
                    // learned only once its LearnCreation runs, not when the research ends.
                    MailItemBase[] mails = MailManager.Self.MailList;
                    MailLearnBlueprint letter = (MailLearnBlueprint)mails[mails.Length - 1];
                    Assert.False(NotebookManager.Self.HasLearnedBlueprint(100));
                    letter.LearnCreation();
                    Assert.True(NotebookManager.Self.HasLearnedBlueprint(100));
                }
                finally
                {
                    Object.Destroy(institute);
                }
            }
        }

        [Fact]
        public void TooFewDiscsStartNothingAndTheProfessorSaysARunningResearchIsUnderWay()
        {
            using (new StartedGame())
            using (Screens screens = new Screens())
            {
                EnterMain();
                GameObject institute = Institute();
                try
                {
                    OpenInstitute(screens);
                    // The disc from OpenInstitute plus this one make two, one short of the three a
                    // research costs.
                    Player.Self.bag.AddItem(Disc, 1, true);
                    AskForResearch(screens);
                    screens.click(0);
                    // Five frames run before the professor's reply is read; the discs stay at two
                    // and no research starts.
                    for (int i = 0; i < 5; i++)
                    {
                        EngineLoop.Tick(0.02f);
                    }
                    Assert.Equal("You have too few discs.", screens.lines[screens.lines.Count - 1]);
                    Assert.Equal(2, Player.Self.bag.GetItemCount(Disc));
                    Assert.Equal(BlueprintResearchManager.ResearchState.None, BlueprintResearchManager.Self.curState);
                    // Answers the reply's screen with its first choice before the player asks
                    // again.
                    screens.click(0);

                    // A third disc meets the price: the first click picks "3 discs" and the second
                    // answers the line that follows.
                    Player.Self.bag.AddItem(Disc, 1, true);
                    AskForResearch(screens);
                    screens.click(0);
                    screens.click(0);
                    // After a night the research is running, so asking again gives the under-way
                    // line instead of the price question.
                    SleepTillMorning();
                    AskForResearch(screens);
                    Assert.Equal("The research is under way.", screens.lines[screens.lines.Count - 1]);
                }
                finally
                {
                    Object.Destroy(institute);
                }
            }
        }

        // Mission 1, received from villager 4000001, running with no goal yet.
        static MissionManager ReceiveMission1()
        {
            MissionManager missions = MissionManager.Self;
            // Registers mission 1 with villager 4000001 as receiver, delivers it and shows its
            // receive dialog, after which the tests find it as the first running mission.
            missions.AddMissionBaseInfo(new MissionBaseInfo { InstanceID = 1, MissionNO = 1, ReceiveNpc = 4000001 });
            missions.DeliverMission(missions.GetmissionBaseInfo(1), 0, "", 0, "");
            missions.ShowMissionReceiveDialog(1);
            return missions;
        }

        // A goal of killing monsters, for mission 1 (received from villager 4000001).
        [Fact]
        public void AKillGoalCountsOnlyThePlayersKillsOfItsMonsterUpToItsNumberAndIsSaved()
        {
            using (new StartedGame())
            {
                EnterMain();
                MissionManager missions = ReceiveMission1();
                // Goal data "3000001_2" asks for two kills of monster 3000001, the slime Kill
                // creates.
                Assert.True(missions.AddMissionTarget(1, 1, (int)MissionTargetType.KillMonster, 0, 0, "3000001_2", 4000001));
                MissionTargetKillMonster goal = (MissionTargetKillMonster)missions.GetMissionRunning()[0].MissionTargetList[0];

                // Kill 500 has no killer and does not count; 501 makes one, 502 makes two, and 503
                // leaves it at two because the count stops at the goal's number.
                Kill(500, null);
                Kill(501, Player.Self.actor);
                Assert.Equal(1, goal.GetCurState()[0].count);
                Assert.False(missions.CheckTargetCanSubmit(1, 1));
                Kill(502, Player.Self.actor);
                Kill(503, Player.Self.actor);
                Assert.Equal(2, goal.GetCurState()[0].count);
                Assert.True(missions.CheckTargetCanSubmit(1, 1));

                Singleton<Archive>.Instance.SaveCurPlayer();
                Assert.True(Singleton<Archive>.Instance.LoadCurPlayer());
                // Checked on MissionManager.Self again rather than on the earlier reference, so
                // what is tested is the state the load brought back.
                Assert.True(MissionManager.Self.CheckTargetCanSubmit(1, 1));
            }
        }

        // Goals a story script moves: a counter stepped up and down (a full one still steps down), a villager to find.
        [Fact]
        public void ACounterGoalNeverGoesBelowZeroAndHoldsOnceFullAndAFindGoalIsDoneByOneVisit()
        {
            using (new StartedGame())
            {
                EnterMain();
                MissionManager missions = ReceiveMission1();
                // Counter goal "7_2": counter 7 is to reach 2.
                missions.AddMissionTarget(1, 1, (int)MissionTargetType.Counter, 0, 0, "7_2", 4000001);
                MissionTargetBase counter = missions.GetMissionRunning()[0].MissionTargetList[0];

                // Down at 0 stays 0; up on 7 makes 1 while counter 8 changes nothing; two more ups
                // stop at 2; a down from full gives 1 and the goal can no longer be submitted; one
                // up makes it full again.
                missions.ChangeTargetCounter(1, 1, 7, false);
                Assert.Equal(0, counter.GetCurState()[0].count);
                missions.ChangeTargetCounter(1, 1, 7);
                missions.ChangeTargetCounter(1, 1, 8);
                Assert.Equal(1, counter.GetCurState()[0].count);
                Assert.False(missions.CheckTargetCanSubmit(1, 1));
                missions.ChangeTargetCounter(1, 1, 7);
                missions.ChangeTargetCounter(1, 1, 7);
                Assert.Equal(2, counter.GetCurState()[0].count);
                missions.ChangeTargetCounter(1, 1, 7, false);
                Assert.Equal(1, counter.GetCurState()[0].count);
                Assert.False(missions.CheckTargetCanSubmit(1, 1));
                missions.ChangeTargetCounter(1, 1, 7);
                Assert.True(missions.CheckTargetCanSubmit(1, 1));

                // Adding goal 2 leaves the finished counter goal Accomplished.
                missions.AddMissionTarget(1, 2, (int)MissionTargetType.FindNPC, 0, 0, "4000001_2", 4000001);
                Assert.Equal(MissionTargetState.Accomplished, counter.state);
                MissionTargetBase find = missions.GetMissionRunning()[0].MissionTargetList[1];
                // A single visit to villager 4000001 meets the find goal, its count going straight
                // to the 2 in its data.
                Assert.True(missions.SetFinishFindNpc(4000001, 1, 2));
                Assert.Equal(2, find.GetCurState()[0].count);
            }
        }

        // A goal of leaving a scene (mode 1): going into its scene does not meet it, going out of it does.
        [Fact]
        public void ALeaveSceneGoalIsMetOnGoingOutOfItsSceneNotOnGoingIntoIt()
        {
            using (new StartedGame())
            {
                EnterMain();
                MissionManager missions = ReceiveMission1();
                Mission mission = missions.GetMissionRunning()[0];
                // The target is built directly with data "1," followed by the home scene's name:
                // mode first, then scene.
                Assert.True(missions.AddMissionTarget(1, new MissionTargetChangeScene(mission, 1, 0, 0, "1," + Scenes.Playerhome)));

                // GoHome and two frames put the player in the home; being in the goal's scene does
                // not meet it.
                Assert.True(Commonder.Cmd.Self.Execute("GoHome"));
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                Assert.Equal(Scenes.Playerhome, ScenarioModule.Self.CurrentScenarioName);
                Assert.False(missions.CheckTargetCanSubmit(1, 1));
                // Going back to the main scenario takes the player out of the home, and that meets
                // the goal.
                EnterMain();
                Assert.True(missions.CheckTargetCanSubmit(1, 1));
            }
        }

        // A slime (3000001) dies by the hand of the killer given.
        static void Kill(int id, Actor killer)
        {
            // Creates actor id from monster 3000001 in the main scene, runs a frame, deals 500
            // damage credited to killer (null for none), runs a frame for the death, then destroys
            // it; the tests give each call its own id.
            Actor monster = ActorMgr.Self.CreateActor(id, 3000001, Scenes.Main, false);
            EngineLoop.Tick(0.02f);
            monster.HpChange(killer, new HpChange { value = -500f });
            EngineLoop.Tick(0.02f);
            ActorMgr.Self.Destroy(monster);
        }
    }
}
