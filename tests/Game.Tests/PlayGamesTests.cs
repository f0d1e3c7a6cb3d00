/*
 * Drives the date games and farm mini-games end to end inside a started game. Each test loads the
 * main scene and builds the scene objects a game needs by hand: a seesaw, catch-cow rope and pull
 * points, or a bare UI root. It then advances the engine loop in fixed steps with simulated mouse
 * and key input. The helpers share that pattern: Click and Tap press and release around ticks, and
 * Frames steps a fixed count. Tests assert on what the games publish, such as end events, bag
 * counts, UI states and the input solution, and destroy their objects in finally blocks so a
 * failing assert still removes them.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Cyrivan;
using Cyrivan.ActorNs;
using Cyrivan.EngagementsNs.GameNs;
using Cyrivan.InputSolutionNs;
using Cyrivan.MessageSystem;
using Cyrivan.MiniGameNs;
using Cyrivan.ModuleNs;
using Cyrivan.NminiGamesNs;
using Cyrivan.ScenarioNs;
using Cyrivan.UISystemNs;
using InControl;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    // The games a villager plays with the player on a date, and the mini-games of the farm.
    public class PlayGamesTests
    {
        /// <summary>
        /// Actor id of the villager the date games are played with; EnterMain looks it up and
        /// StartGame takes it as the partner.
        /// </summary>
        const int Emily = 4000001;

        /// <summary>
        /// The two ticks after loading let the scene run its first frames before the lookup; the
        /// tests that use the returned actor rely on it being present by then.
        /// </summary>
        static Actor EnterMain()
        {
            ScenarioModule.Self.LoadScenario(Scenes.Main);
            EngineLoop.Tick(0.02f);
            EngineLoop.Tick(0.02f);
            return ActorMgr.Self.Get(Emily);
        }

        // A field the scene sets in the inspector.
        static void SetField(object target, string name, object value)
        {
            // GetField returns null for a name it cannot find, so a misspelled field makes
            // SetValue throw NullReferenceException and fails the test at setup rather than later.
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }

        static void Click()
        {
            // Press and release each get their own tick, so the game sees the button down for one
            // frame and up on the next; each Click advances 0.04 s of game time.
            InputManager.SetMouse(Mouse.LeftButton, true);
            EngineLoop.Tick(0.02f);
            InputManager.SetMouse(Mouse.LeftButton, false);
            EngineLoop.Tick(0.02f);
        }

        /// <summary>
        /// With the default 0.05 s step, Frames(30) advances 1.5 s and Frames(200) advances 10 s of
        /// game time.
        /// </summary>
        static void Frames(int count, float dt = 0.05f)
        {
            for (int i = 0; i < count; i++)
            {
                EngineLoop.Tick(dt);
            }
        }

        // The UI root of the first scene, as far as the mini-games use it: the parent of their
        // screens (ScreensTests makes the same one while the start has none).
        static GameObject UiRoot(StartedGame game)
        {
            // An existing UI root is reused; a bare one is built under the start object only when
            // no UIStateComm instance is registered.
            if (UIStateComm.Instance == null)
            {
                GameObject root = new GameObject("UIRoot");
                root.transform.SetParent(game.start.transform, false);
                root.AddComponent<RectTransform>();
                UIStateComm comm = root.AddComponent<UIStateComm>();
                // Disabling the component keeps its update from running, so it only holds the
                // root; Instance is read below right after AddComponent and relies on the
                // component registering itself in Awake.
                comm.enabled = false;
                comm.uiRoot = root;
            }
            return UIStateComm.Instance.uiRoot;
        }

        // The seesaw of the scene: its board (hidden while the game is up), the camera's pivot and
        // the game it puts up.
        static GameObject Seesaw(out GameObject board)
        {
            // Builds the hierarchy the starter is wired to: Board and CamPivot are children of the
            // seesaw root and are set into the starter's inspector fields by reflection.
            GameObject seesaw = new GameObject("Seesaw");
            board = new GameObject("Board");
            board.transform.SetParent(seesaw.transform, false);
            GameObject pivot = new GameObject("CamPivot");
            pivot.transform.SetParent(seesaw.transform, false);
            TeetGameStarterCtr starter = seesaw.AddComponent<TeetGameStarterCtr>();
            // model takes an array; passing only the board lets the tests read its active flag to
            // see the game hide and restore it.
            SetField(starter, "model", new[] { board });
            SetField(starter, "camPivot", pivot.transform);
            // The real TeeterGame prefab is loaded from Resources; the tests later find its
            // TeeterGameCtr among the seesaw's children.
            SetField(starter, "prefab", Resources.Load<GameObject>("MiniGame/TeeterGame"));
            return seesaw;
        }

        [Fact]
        public void TheSeesawOfADateRidesInTurnsUntilItsJumpsAreDoneAndEndsTheDatesGame()
        {
            using (new StartedGame())
            {
                Actor emily = EnterMain();
                GameObject board;
                GameObject seesaw = Seesaw(out board);
                try
                {
                    // One tick so the new components run their first frame before the game is
                    // started.
                    EngineLoop.Tick(0.02f);
                    List<int> ended = new List<int>();
                    // Collecting every value passed to EndGameAction lets the test check both that
                    // exactly one end fired and what it reported.
                    EngagementGameManager.Self.EndGameAction += ended.Add;
                    EngagementGameManager.Self.StartGame(EngagementGameManager.GameType.TeeterGame, Emily);
                    // The board is checked with no tick in between, so hiding it happens inside
                    // StartGame.
                    Assert.False(board.activeSelf);
                    TeeterGameCtr game = seesaw.GetComponentInChildren<TeeterGameCtr>();
                    // Riders are found by path inside the game instance; a renamed seat gives null
                    // and fails the asserts below.
                    Transform player = game.transform.Find("PlayerSeat/Rider");
                    Transform villager = game.transform.Find("NpcSeat/Rider");
                    // After 0.3 s the player's rider is expected to be raised while the villager's
                    // is still at rest, so the ride begins with the player's turn.
                    EngineLoop.Tick(0.3f);
                    Assert.True(player.localPosition.y > 0f);
                    Assert.Equal(0f, villager.localPosition.y);
                    // Ticks until the end event arrives, capped at 400 frames of 0.05 s (20 s), so
                    // a game that never ends fails the assert instead of hanging.
                    for (int i = 0; i < 400 && ended.Count == 0; i++)
                    {
                        EngineLoop.Tick(0.05f);
                    }
                    Assert.Equal(new[] { 0 }, ended);
                    Assert.True(board.activeSelf);
                    // Unity's overloaded == reports a destroyed object as null, which Assert.Null,
                    // comparing the plain reference, would not; this checks the game was
                    // destroyed.
                    Assert.True(game == null);
                    Assert.False(EngagementGameManager.Self.HasGameRunning);
                }
                finally
                {
                    Object.Destroy(seesaw);
                }
            }
        }
    
        [Fact]
        public void ASeesawStartedWithNoVillagerSeatsTheNearestOneAndTheNextRideBuildsAFreshGame()
        {
            using (new StartedGame())
            {
                Actor emily = EnterMain();
                GameObject board;
                GameObject seesaw = Seesaw(out board);
                // Placed 1 unit from the villager so that a start with no partner picks her as the
                // nearest.
                seesaw.transform.position = emily.gamePos + new Vector3(1f, 0f, 0f);
                try
                {
                    EngineLoop.Tick(0.02f);
                    TeetGameStarterCtr starter = seesaw.GetComponent<TeetGameStarterCtr>();
                    starter.StartGame();
                    TeeterGameCtr first = seesaw.GetComponentInChildren<TeeterGameCtr>();
                    // A SkinnedMeshRenderer under the villager seat shows someone was seated even
                    // though StartGame got no actor.
                    Assert.NotNull(first.transform.Find("NpcSeat/Rider").GetComponentInChildren<SkinnedMeshRenderer>());
                    // 200 frames (10 s) are enough for this ride to end by itself.
                    Frames(200);
                    Assert.True(first == null);
                    Assert.True(board.activeSelf);

                    // The first game is already destroyed, so finding a controller again means a
                    // new instance was built for this ride.
                    starter.StartGame(emily);
                    TeeterGameCtr second = seesaw.GetComponentInChildren<TeeterGameCtr>();
                    Assert.NotNull(second);
                    Assert.False(board.activeSelf);
                    Frames(200);
                    Assert.True(second == null);
                    Assert.True(board.activeSelf);
                }
                finally
                {
                    Object.Destroy(seesaw);
                }
            }
        }

        [Fact]
        public void ACowLassoedIsPulledInCountedAndPaidWhenTheRopesAreUsedUp()
        {
            using (StartedGame game = new StartedGame())
            {
                EnterMain();
                GameObject ui = UiRoot(game);
                // Rope and pull share one root so the finally block removes both with one Destroy.
                GameObject spots = new GameObject("CatchCow");
                GameObject rope = new GameObject("Rope");
                rope.transform.SetParent(spots.transform, false);
                // The player throws from in front of the cow (at the root, its head towards +z).
                rope.transform.position = new Vector3(0f, 1f, 5f);
                // Yaw 180 turns the rope's forward to -z, so throws go from z=5 back towards the
                // cow at the origin.
                rope.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
                GameObject pull = new GameObject("Pull");
                pull.transform.SetParent(spots.transform, false);
                pull.transform.position = new Vector3(10f, 0f, -10f);
                // Bag count of the reward item before the round; the payout is measured against
                // it.
                int before = Player.Self.bag.GetItemCount(1500000);
                try
                {
                    // The round as the catch-cow spot's fade starts it (CatchCowInteraction):
                    // ReadyEnterGame pushes the catch-cow input (and sets a UI state: the start has
                    // no UI state machine yet), then EnterGame.
                    InputSolutionModule.Self.Push(SolutionType.MiniCatchCow);
                    // Throws start at the rope's transform and a caught cow is drawn towards the
                    // pull's.
                    CatchCowAdaptor.Instance.EnterGame(rope, pull);
                    Frames(2);
                    // The lasso controller exists under the rope once the round has run two
                    // frames.
                    SnorterCtr lasso = rope.GetComponentInChildren<SnorterCtr>();
                    Click();
                    Assert.True(lasso.IsThowing);
                    // The cow is fetched before it is caught so its later destruction can be seen
                    // through Unity's == null.
                    RunAnimal cow = MiniGameMgr.Self.MiniGamesRoot.GetComponentInChildren<RunAnimal>();
                    // 12 frames (0.6 s) for the throw to land and the drag to begin, then 60 more
                    // (3 s) to pull the cow in and remove it.
                    Frames(12);
                    Assert.True(lasso.Dragging);
                    Frames(60);
                    Assert.True(cow == null);

                    // The last rope is thrown from too far and falls short.
                    rope.transform.position += Vector3.forward * 10f;
                    Click();
                    Frames(30);
                    CatchCowUI screen = ui.GetComponentInChildren<CatchCowUI>();
                    // One caught cow totals 10 on the summary screen.
                    Assert.Equal("10", screen.transform.Find("SumUp/Total").GetComponent<TMPro.TextMeshProUGUI>().text);
                    // Nothing is paid while the round is still up; the payout comes with ExitGame.
                    Assert.Equal(before, Player.Self.bag.GetItemCount(1500000));
                    CatchCowAdaptor.Instance.ExitGame();
                    Assert.Null(MiniGameMgr.Self.CurGame);
                    // The single caught cow pays two of the item when the round is left.
                    Assert.Equal(before + 2, Player.Self.bag.GetItemCount(1500000));
                }
                finally
                {
                    // Releases the button in case an assert failed between press and release, and
                    // Exit ends a round left running.
                    InputManager.SetMouse(Mouse.LeftButton, false);
                    MiniGameMgr.Self.Exit();
                    Object.Destroy(spots);
                }
            }
        }
    
        [Fact]
        public void RopesThatMissAreUsedUpOneThrowAtATimeAndARoundWithNoCatchPaysNothing()
        {
            using (StartedGame game = new StartedGame())
            {
                EnterMain();
                GameObject ui = UiRoot(game);
                GameObject rope = new GameObject("Rope");
                // The rope serves as both throw point and pull point here, 10 units behind the
                // origin.
                rope.transform.position = new Vector3(0f, 0f, -10f);
                int before = Player.Self.bag.GetItemCount(1500000);
                try
                {
                    InputSolutionModule.Self.Push(SolutionType.MiniCatchCow);
                    CatchCowAdaptor.Instance.EnterGame(rope, rope);
                    Frames(2);
                    Click();
                    Click();
                    Frames(30);
                    // After two misses the round is not over; only the third miss ends it.
                    Assert.False(CatchCowAdaptor.Instance.IsNormalEnd());
                    Click();
                    Frames(30);
                    Assert.True(CatchCowAdaptor.Instance.IsNormalEnd());
                    CatchCowUI screen = ui.GetComponentInChildren<CatchCowUI>();
                    Assert.Equal("0", screen.transform.Find("SumUp/Total").GetComponent<TMPro.TextMeshProUGUI>().text);
                    // With nothing caught the rewards line is empty and the total reads 0.
                    Assert.Equal(string.Empty, screen.transform.Find("SumUp/Rewards").GetComponent<TMPro.TextMeshProUGUI>().text);
                    CatchCowAdaptor.Instance.ExitGame();
                    Assert.Equal(before, Player.Self.bag.GetItemCount(1500000));
                }
                finally
                {
                    InputManager.SetMouse(Mouse.LeftButton, false);
                    MiniGameMgr.Self.Exit();
                    Object.Destroy(rope);
                }
            }
        }

        [Fact]
        public void ACowThatRunsOffTheArcUncaughtIsTheOneReportedLost()
        {
            using (StartedGame game = new StartedGame())
            {
                EnterMain();
                UiRoot(game);
                // The field the cows run on.
                GameObject ground = new GameObject("Ground");
                // On the Ground layer, 100 by 100 wide; centred at y=-0.5 with height 1, its top
                // surface is at y=0.
                ground.layer = Layers.Ground;
                ground.transform.position = new Vector3(0f, -0.5f, 0f);
                ground.AddComponent<BoxCollider>().size = new Vector3(100f, 1f, 100f);
                GameObject rope = new GameObject("Rope");
                try
                {
                    InputSolutionModule.Self.Push(SolutionType.MiniCatchCow);
                    CatchCowAdaptor.Instance.EnterGame(rope, rope);
                    Frames(2);
                    AnimalBehavior track = MiniGameMgr.Self.MiniGamesRoot.GetComponentInChildren<AnimalBehavior>();
                    RunAnimal cow = track.GetComponentInChildren<RunAnimal>();
                    List<Animal> lost = new List<Animal>();
                    // LostCatch passes an index and the animal; only the animal is recorded.
                    track.LostCatch += (index, animal) => lost.Add(animal);
                    // 400 frames of 0.05 s give the uncaught cow 20 s to run off its arc.
                    Frames(400);
                    Assert.Same(cow, lost[0]);
                }
                finally
                {
                    MiniGameMgr.Self.Exit();
                    Object.Destroy(rope);
                    Object.Destroy(ground);
                }
            }
        }

        // The catch-cow spot as its scene holds it, a step ahead of the player: F there fades into
        // the round, thrown from the rope's place (its catch box), the cows pulled to the pull's.
        static GameObject CatchCowSpot()
        {
            Actor player = Player.Self.actor;
            GameObject spot = new GameObject("CatchCow");
            // 1.5 units ahead of the player, where F at the spot reaches it.
            spot.transform.position = player.gamePos + player.Forward * 1.5f;
            GameObject rope = new GameObject("Rope");
            rope.transform.position = new Vector3(0f, 1f, 5f);
            rope.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
            // The collider and CatchTrigger on the rope make up its catch box.
            rope.AddComponent<BoxCollider>();
            rope.AddComponent<CatchTrigger>();
            GameObject pull = new GameObject("Pull");
            pull.transform.position = new Vector3(10f, 0f, -10f);
            CatchCowInteraction ctr = spot.AddComponent<CatchCowInteraction>();
            SetField(ctr, "CamTrans", spot.transform);
            SetField(ctr, "RopeTrans", rope.transform);
            SetField(ctr, "PullTrans", pull.transform);
            SetField(ctr, "DelayMaskTime", 0.5f);
            // One tick lets the interaction component start before the player presses F.
            EngineLoop.Tick(0.02f);
            // Returns the rope, not the spot: callers move it to make throws miss and find the
            // spot by its name.
            return rope;
        }

        static void Tap(Key key)
        {
            // Unlike Click, only the press gets a tick; the release takes effect on the caller's
            // next frame.
            InputManager.SetKey(key, true);
            EngineLoop.Tick(0.02f);
            InputManager.SetKey(key, false);
        }

        [Fact]
        public void EscLeavesACatchCowRoundWhichFadesOutPaysAndGivesPlayBack()
        {
            using (new StartedGame())
            {
                EnterMain();
                GameObject rope = CatchCowSpot();
                int before = Player.Self.bag.GetItemCount(1500000);
                // 30 frames (1.5 s) cover the 0.5 s mask delay and the start of the round.
                Tap(Key.F);
                Frames(30);
                // A cow caught, the last rope falls short: the round is over.
                Click();
                // 72 frames (3.6 s) for the throw, drag and removal of the caught cow before the
                // last throw.
                Frames(72);
                rope.transform.position += Vector3.forward * 10f;
                Click();
                Frames(30);

                Tap(Key.Escape);
                // On a round that is already over, Esc leaves without a confirm; 100 frames let
                // the fade out finish.
                Frames(100);
                Assert.Null(MiniGameMgr.Self.CurGame);
                Assert.Equal(before + 2, Player.Self.bag.GetItemCount(1500000));
                // Leaving restores the Play UI state and the Gaming input solution that entering
                // the round replaced.
                Assert.Equal(UIStateMgr.StateType.Play, UIStateMgr.Instance.currentState.type);
                Assert.Equal(SolutionType.Gaming, InputSolutionModule.Self.Current);
            }
        }

        [Fact]
        public void ACatchCowSpotThatIsGoneStartsNoFadeOnTheEnterEvent()
        {
            using (new StartedGame())
            {
                EnterMain();
                CatchCowSpot();
                // Object.Destroy takes effect at the end of a frame, so two frames pass before the
                // event is sent.
                Object.Destroy(GameObject.Find("CatchCow"));
                Frames(2);
                // With the spot gone, the enter event is expected to leave the mask at Max rather
                // than start a fade.
                MiniGameEventMgr.Instance.DispatchEvent(EEventType.CatchCowEnter, new EventArg());
                Assert.Equal(Cyrivan.ScreenMaskNs.FadeState.Max, Cyrivan.ScreenMaskNs.FadeMask.Instance.CurState);
            }
        }

        // Each game's first-time guide shows over its first round as the HUD's large tip.
        [Fact]
        public void TheFirstCatchCowRoundSlotMachineAndSwingEachShowTheirGuideOnce()
        {
            using (new StartedGame())
            {
                EnterMain();
                CatchCowSpot();
                TMPro.TextMeshProUGUI guide = null;
                // Two rounds at the same spot: the guide is active only in the first, though its
                // text is set both times.
                for (int round = 0; round < 2; round++)
                {
                    Tap(Key.F);
                    Frames(30);
                    // The label found here is kept and read again below for the slot machine's and
                    // the swing's guide.
                    guide = GameObject.Find("Tips(Clone)").transform.Find("LargeTips").GetComponent<TMPro.TextMeshProUGUI>();
                    Assert.Equal(round == 0, guide.gameObject.activeSelf);
                    Assert.Equal("Click to throw the rope over a cow, then hold to pull it in.", guide.text);
                    Frames(120);
                    // Esc in the round asks first; its confirm leaves.
                    Tap(Key.Escape);
                    Frames(2);
                    // Invokes the confirm button's handlers directly instead of simulating a click
                    // on it.
                    UIStateComm.Instance.transform.Find("ChoiceTips/Box/Confirm").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                    Frames(100);
                }

                // Removing the spot lets the next F reach the slot machine instead.
                Object.Destroy(GameObject.Find("CatchCow"));
                Frames(20);
                GameObject machine = Object.Instantiate(MiscJobsTests.TestPrefab("World/SlotMachine"));
                machine.transform.position = Player.Self.GamePos + Player.Self.actor.transform.forward * 2f;
                Frames(1);
                Tap(Key.F);
                Frames(1);
                Assert.Equal(UIStateMgr.StateType.SlotMachine, UIStateMgr.Instance.currentState.type);
                Assert.Equal("Choose a stake, pull the lever and stop the reels.", guide.text);
                SlotMachineCenter.Self.Exit();

                object[] swings = { new Vector3(0f, 0f, 5f), Vector3.zero, new Vector3(0f, 2f, 0f), Vector3.zero };
                EngagementGameManager.Self.StartGame(EngagementGameManager.GameType.Swing, Emily, swings);
                // Read right after StartGame with no tick, so the swing's guide text is set
                // synchronously.
                Assert.Equal("Swing in time with your partner: push when the swings match.", guide.text);
            }
        }

        [Fact]
        public void TheStarGameShowsItsSkyOnTheGameScreenAndLeavesItWhenTheDatesGameEnds()
        {
            using (new StartedGame())
            {
                EnterMain();
                int popped = 0;
                // Counts PopUiState messages; ending the date's game is expected to pop exactly
                // one.
                Action<object[]> pop = o => popped++;
                MessageManager.Instance.Subscribe("PopUiState", pop);
                try
                {
                    List<int> ended = new List<int>();
                    EngagementGameManager games = EngagementGameManager.Self;
                    games.EndGameAction += ended.Add;
                    object[] sky = { new Vector3(-5f, 10f, 20f), new Vector3(5f, 10f, 20f), new Vector3(-5f, 20f, 20f), new Vector3(5f, 20f, 20f) };

                    games.StartGame(EngagementGameManager.GameType.Constellation, Emily, sky);
                    Frames(1);
                    ConstellationGameRunner stars = Assert.IsType<ConstellationGameRunner>(games.CurRunningGame);
                    // The game screen is up.
                    Assert.Equal(UIStateMgr.StateType.EngagementGame, UIStateMgr.Instance.currentState.type);
                    Assert.NotNull(UIStateComm.Instance.UiRoot.GetComponentInChildren<EngagementGameUICtr>());
                    // The fourth corner read back equals the fourth passed in, so the order of the
                    // arguments is kept.
                    Assert.Equal(new Vector3(5f, 20f, 20f), stars.SkyCorners[3]);
                    Assert.Same(ActorMgr.Self.Get(Emily), stars.NpcActor);

                    // One game at a time; a game with no runner (rock-paper-scissors) starts nothing.
                    games.StartGame(EngagementGameManager.GameType.TeeterGame, Emily);
                    Assert.Same(stars, games.CurRunningGame);
                    // A forced end still reports 0 to EndGameAction, like a game finished in play.
                    games.ForceEndGame();
                    Frames(1);
                    Assert.Equal(new[] { 0 }, ended);
                    Assert.Equal(1, popped);
                    Assert.False(games.HasGameRunning);
                    Assert.Null(UIStateComm.Instance.UiRoot.GetComponentInChildren<EngagementGameUICtr>());
                    UIStateMgr.StateType back = UIStateMgr.Instance.currentState.type;
                    Assert.NotEqual(UIStateMgr.StateType.EngagementGame, back);
                    // CaiQuan starts no runner, so the UI state read before it stays unchanged.
                    games.StartGame(EngagementGameManager.GameType.CaiQuan, Emily);
                    Frames(1);
                    Assert.False(games.HasGameRunning);
                    Assert.Equal(back, UIStateMgr.Instance.currentState.type);
                    Assert.Null(UIStateComm.Instance.UiRoot.GetComponentInChildren<EngagementGameUICtr>());
                }
                finally
                {
                    // Unsubscribing in finally keeps the counter from receiving messages after the
                    // test.
                    MessageManager.Instance.Unsubscribe("PopUiState", pop);
                }
            }
        }
    }
}
