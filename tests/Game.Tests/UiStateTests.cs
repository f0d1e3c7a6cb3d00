/*
 * xUnit tests that drive the game's UI state machine from outside, as a player would. Each test
 * starts a game inside a StartedGame scope, asks for screens by dispatching named messages or
 * invoking button clicks, and advances frames with EngineLoop.Tick. After each step the tests
 * check UIStateMgr.currentState.type, which screens hang under UIStateComm's uiRoot, the input
 * solution, the pause flag and whether game time stands still. Most state changes asked for are
 * only applied on a later tick, so the tests tick between asking and asserting. Destroyed screens
 * are checked with Unity's overloaded ==, which is true for a destroyed object that is still
 * referenced, where Assert.Null would fail.
 */
using Ccc;
using Cyrivan;
using Cyrivan.AppearNs;
using Cyrivan.GameFlagNs;
using Cyrivan.InputSolutionNs;
using Cyrivan.MapNs;
using Cyrivan.MessageSystem;
using Cyrivan.ModuleNs;
using Cyrivan.ScenarioNs;
using Cyrivan.UISystemNs;
using Cyrivan.UISystemNs.MainMenu;
using Fenbemex;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using StateType = Cyrivan.UISystemNs.UIStateMgr.StateType;

namespace Game.Tests
{
    // The UI root the start adds, its state machine and the screens it opens.
    public class UiStateTests
    {
        /// <summary>
        /// Loads a prefab from Resources while Application.dataPath points at the directory holding
        /// Game.Tests.csproj. That directory is found by walking up from the test binaries' base
        /// directory. The old path is put back in the finally block, even when the load throws. If
        /// no ancestor holds the project file, GetDirectoryName eventually returns null and
        /// Path.Combine throws.
        /// </summary>
        internal static GameObject TestPrefab(string path)
        {
            string dataPath = Application.dataPath;
            string dir = System.AppContext.BaseDirectory;
            while (!System.IO.File.Exists(System.IO.Path.Combine(dir, "Game.Tests.csproj")))
            {
                dir = System.IO.Path.GetDirectoryName(dir);
            }
            Application.dataPath = dir;
            try
            {
                return Resources.Load<GameObject>(path);
            }
            finally
            {
                Application.dataPath = dataPath;
            }
        }

        /// <summary>
        /// Transform.Find with a plain name searches only uiRoot's direct children and returns null
        /// when none matches, which the tests use to check that a screen is gone.
        /// </summary>
        static Transform Screen(string name)
        {
            return UIStateComm.Instance.uiRoot.transform.Find(name);
        }

        [Fact]
        public void TheStartPlaysItsNewGameOverTheTitleWhichLeavingBringsBackAndItsNewGameReachesTheHudThroughTheCharacterCreator()
        {
            using (new StartedGame())
            {
                UIStateMgr ui = UIStateMgr.Instance;
                // Play is only current after two frames of the new game, so both ticks come before
                // the first check.
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                Assert.Equal(StateType.Play, ui.currentState.type);
                Assert.Equal(Scenes.Main, ScenarioModule.Self.CurrentScenarioName);
                GameObject hud = Screen("PlayUI").gameObject;
                Assert.True(hud.activeSelf);
                // The title screen is not under the root at all while playing, rather than being
                // hidden.
                Assert.Null(Screen("StartUI"));

                // Leaving the game needs two frames before the start state and the start scene are
                // both in.
                Module<GameMgr>.Self.ExitGaming();
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                Assert.Equal(StateType.Start, ui.currentState.type);
                // The HUD was destroyed, not hidden; the reference survives but compares equal to
                // null under Unity's ==.
                Assert.True(hud == null);
                // Shown once the start scene is in; time stands still on the title.
                Assert.Equal(Scenes.Start, ScenarioModule.Self.CurrentScenarioName);
                GameObject title = Screen("StartUI").gameObject;
                Assert.True(title.activeSelf);
                Assert.True(TimeManager.Self.TimeStoped);
                Assert.Equal(SolutionType.UIBase, InputSolutionModule.Self.Current);

                // The title's new game opens the character creator on the new game's player, whose
                // confirm plays it.
                title.transform.Find("NewGame").GetComponent<Button>().onClick.Invoke();
                // One frame applies the click: the creator state is current and the title is
                // destroyed.
                EngineLoop.Tick(0.02f);
                Assert.Equal(StateType.EditPlayer, ui.currentState.type);
                Assert.True(title == null);
                // A further frame passes before confirm is clicked, so the creator screen has
                // played its first frame.
                EngineLoop.Tick(0.02f);
                Screen("PlayerEditUI").Find("Confirm").GetComponent<Button>().onClick.Invoke();
                // Confirm needs two frames to reach play, after which time runs again in the main
                // scene.
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                Assert.Equal(StateType.Play, ui.currentState.type);
                Assert.Null(Screen("PlayerEditUI"));
                Assert.True(Screen("PlayUI").gameObject.activeSelf);
                Assert.False(TimeManager.Self.TimeStoped);
                Assert.Equal(Scenes.Main, ScenarioModule.Self.CurrentScenarioName);
            }
        }

        [Fact]
        public void EscOpensThePauseMenuOverPlayAndClosesItAndAPausingScreenStopsTimeFromWhenItIsAskedUntilPopped()
        {
            using (new StartedGame())
            {
                UIStateMgr ui = UIStateMgr.Instance;
                InputSolutionModule input = InputSolutionModule.Self;
                EngineLoop.Tick(0.02f);
                GameObject hud = Screen("PlayUI").gameObject;

                // Esc as the playing input sends it: the pause menu over play, input held off
                // until the change is played.
                MessageManager.Instance.Dispatch("EscState", null);
                // Input is disabled as soon as the change is asked for and stays off until the
                // tick plays it. A second key press in between therefore cannot ask again.
                Assert.True(input.IsDisabled);
                EngineLoop.Tick(0.02f);
                Assert.False(input.IsDisabled);
                Assert.Equal(StateType.EscPanel, ui.currentState.type);
                GameObject menu = Screen("EscPanel").gameObject;
                // The pause menu hides the HUD without destroying it; the same object is shown
                // again when the menu closes.
                Assert.False(hud.activeSelf);
                Assert.True(GameFlag.Instance.HasFlag(Flag.Pause));
                Assert.Equal(SolutionType.UIBase, input.Current);
                // The same message closes the menu it opened, clearing the pause flag and giving
                // back gaming input.
                MessageManager.Instance.Dispatch("EscState", null);
                EngineLoop.Tick(0.02f);
                Assert.Equal(StateType.Play, ui.currentState.type);
                Assert.True(menu == null);
                Assert.True(hud.activeSelf);
                Assert.False(GameFlag.Instance.HasFlag(Flag.Pause));
                Assert.Equal(SolutionType.Gaming, input.Current);

                // A pausing screen stops time as soon as it is asked, until it is popped.
                GameDateTime before = TimeManager.Self.DateTime;
                // The true argument pushes a pausing empty state. Time stops at once, before any
                // frame plays the push.
                MessageManager.Instance.Dispatch("UiEmptyState", new object[] { true });
                Assert.True(TimeManager.Self.TimeStoped);
                EngineLoop.Tick(1f);
                // A full second of ticks leaves the game's date and time exactly where it was.
                Assert.Equal(before, TimeManager.Self.DateTime);
                MessageManager.Instance.Dispatch("UiEmptyState", new object[] { false });
                // After the pop, a frame lets time run again, and the state underneath is play.
                EngineLoop.Tick(1f);
                Assert.False(TimeManager.Self.TimeStoped);
                Assert.Equal(StateType.Play, ui.currentState.type);

                // Pushed and popped before a frame plays it, it is never shown and stops nothing.
                MessageManager.Instance.Dispatch("UiEmptyState", new object[] { true });
                MessageManager.Instance.Dispatch("UiEmptyState", new object[] { false });
                Assert.False(TimeManager.Self.TimeStoped);
                // The push and its pop cancel each other, so no change is left waiting for a
                // frame.
                Assert.False(ui.WaitingForStateChange);
            }
        }
        [Fact]
        public void ADoorsCodePadOpensTheDoorOnTheRightCodeAndClosesAfterAWrongOne()
        {
            using (new StartedGame())
            {
                EngineLoop.Tick(0.02f);
                // The door prefab is instantiated into the running game, and its onOpen listener
                // counts openings.
                GameObject go = Object.Instantiate(TestPrefab("Ui/CodeDoor"));
                PasswordDoor door = go.GetComponent<PasswordDoor>();
                int opened = 0;
                door.onOpen.AddListener(() => opened++);
                EngineLoop.Tick(0.02f);

                // Interacting with the door as a player target opens its pad after two frames.
                go.GetComponent<PlayerTarget>().DoObjectAction();
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                Assert.Equal(StateType.PasswordDoor, UIStateMgr.Instance.currentState.type);
                Transform pad = Screen("PasswordUI");
                Assert.Equal("Enter the code.", pad.Find("Image/Label").GetComponent<TMPro.TextMeshProUGUI>().text);
                // One pin and confirm is a wrong code. The label changes during the click, without
                // waiting for a frame.
                pad.Find("Image/Pin2").GetComponent<Button>().onClick.Invoke();
                pad.Find("Image/Confirm").GetComponent<Button>().onClick.Invoke();
                Assert.Equal("Wrong code.", pad.Find("Image/Label").GetComponent<TMPro.TextMeshProUGUI>().text);
                // One second after the wrong code the pad is still up. After a second more and a
                // frame it has closed back to play and been destroyed, without opening the door.
                EngineLoop.Tick(1f);
                Assert.Equal(StateType.PasswordDoor, UIStateMgr.Instance.currentState.type);
                EngineLoop.Tick(1f);
                EngineLoop.Tick(0.02f);
                Assert.Equal(StateType.Play, UIStateMgr.Instance.currentState.type);
                Assert.True(pad == null);
                Assert.Equal(0, opened);

                go.GetComponent<PlayerTarget>().DoObjectAction();
                // The second interaction needs only one frame before the pad can be used.
                EngineLoop.Tick(0.02f);
                pad = Screen("PasswordUI");
                pad.Find("Image/Pin2").GetComponent<Button>().onClick.Invoke();
                pad.Find("Image/Pin9").GetComponent<Button>().onClick.Invoke();
                Assert.Equal("1", pad.Find("Image/Pin9").GetComponent<TMPro.TextMeshProUGUI>().text);
                pad.Find("Image/Confirm").GetComponent<Button>().onClick.Invoke();
                // onOpen fires during the confirm click itself.
                Assert.Equal(1, opened);
                // One frame after the right code the pad is gone, with play current and gaming
                // input.
                EngineLoop.Tick(0.02f);
                Assert.Equal(StateType.Play, UIStateMgr.Instance.currentState.type);
                Assert.Equal(SolutionType.Gaming, InputSolutionModule.Self.Current);
                // The door object is removed before the game scope ends.
                Object.Destroy(go);
            }
        }
        [Fact]
        public void TheMiniMapKeepsThePlayerInTheMiddleAndShowsAMarkInReachOnTheMapAndAFarOneAtItsEdge()
        {
            using (new StartedGame())
            {
                // Three frames let the minimap pick up the map and the player's position.
                for (int i = 0; i < 3; i++)
                {
                    EngineLoop.Tick(0.02f);
                }
                Transform mini = UIStateComm.Instance.miniMap.transform;
                RectTransform map = (RectTransform)mini.Find("Map");
                Assert.Equal("Main", UIStateComm.Instance.mapInfo.GetComponent<Text>().text);
                // The main map is 1200 across, centred on the world's origin, one unit a unit.
                Assert.Equal(new Vector2(1200f, 1200f), map.sizeDelta);
                Vector3 player = Player.Self.GamePos;
                // The map is moved by the negative of the player's ground position, so the
                // player's point sits at the minimap's centre. World x becomes map x and world z
                // becomes map y. With the player at (10, 0, -20) the map sits at (-10, 20, 0).
                Assert.Equal(new Vector3(-player.x, -player.z, 0f), map.localPosition);

                // The mark is 50 units from the player (a 30, 40 offset), inside the minimap's
                // reach.
                MarkIcon near = new MarkIcon(player + new Vector3(30f, 0f, 40f), "Main");
                Module<MapModule>.Self.AddMark(near);
                for (int i = 0; i < 6; i++)
                {
                    EngineLoop.Tick(0.02f);
                }
                // In reach, the mark's icon is a child of the map's Icons at the mark's own world
                // x and z, so it moves with the map.
                Transform icon = map.Find("Icons").GetChild(0);
                Assert.True(icon.gameObject.activeSelf);
                Assert.Equal(new Vector3(player.x + 30f, player.z + 40f, 0f), icon.localPosition);

                // Only one mark is kept, so this one, 500 ahead, replaces the near one.
                Module<MapModule>.Self.AddMark(new MarkIcon(player + new Vector3(0f, 0f, 500f), "Main"));
                for (int i = 0; i < 6; i++)
                {
                    EngineLoop.Tick(0.02f);
                }
                // Out of reach, the same icon object leaves Icons and becomes a child of the
                // minimap root.
                Assert.Equal(0, map.Find("Icons").childCount);
                Transform arrow = icon;
                Assert.Same(mini, arrow.parent);
                // At the edge of reach (110) straight ahead of the player.
                Assert.Equal(new Vector3(0f, 110f, 0f), arrow.localPosition);
            }
        }
        [Fact]
        public void TheHudShowsAnIconForEachBuffOfThePlayerWhileItLasts()
        {
            using (new StartedGame())
            {
                EngineLoop.Tick(0.02f);
                // The buff list starts empty and gets one child per buff on the player's actor.
                Transform list = Screen("PlayUI").Find("Buffs/List");
                Assert.Equal(0, list.childCount);
                Player.Self.actor.AddBuff(Singleton<Cyrivan.BuffNs.Factory>.Instance.Create(1));
                // One frame after the buff is added, its icon shows with the sprite of that buff.
                EngineLoop.Tick(0.02f);
                Assert.Equal(1, list.childCount);
                Assert.Equal("Invincible", list.GetChild(0).GetComponent<Image>().sprite.name);
                // The buff lasts three seconds.
                for (int i = 0; i < 4; i++)
                {
                    EngineLoop.Tick(1f);
                }
                // Four one-second frames pass its three-second length, and its icon is removed.
                Assert.Equal(0, list.childCount);
            }
        }
        [Fact]
        public void TheCharacterCreatorStepsThePartsOfTheLookPageByPageAndSwitchesTheSex()
        {
            using (new StartedGame())
            {
                EngineLoop.Tick(0.02f);
                // The creator is asked by message; it needs two frames to be current. It stops
                // time and has its own input solution.
                MessageManager.Instance.Dispatch("PlayerEditUI", null);
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                Assert.Equal(StateType.EditPlayer, UIStateMgr.Instance.currentState.type);
                Assert.True(TimeManager.Self.TimeStoped);
                Assert.Equal(SolutionType.PlayerEditUI, InputSolutionModule.Self.Current);
                Transform creator = Screen("PlayerEditUI");
                Assert.Equal("Hair", creator.Find("Title").GetComponent<TMPro.TextMeshProUGUI>().text);
                Assert.True(creator.Find("Tabs/Hair/Lit").gameObject.activeSelf);
                // The index shows page over page count, and Next moves it at once.
                Assert.Equal("1/2", creator.Find("Pages/Hair/Index").GetComponent<TMPro.TextMeshProUGUI>().text);
                creator.Find("Pages/Hair/Next").GetComponent<Button>().onClick.Invoke();
                Assert.Equal("2/2", creator.Find("Pages/Hair/Index").GetComponent<TMPro.TextMeshProUGUI>().text);
                // Each page step sets the part at once in the appearance archive, without a
                // confirm.
                Assert.Equal("Appear/Male:Hair02", Module<CustomActorAppearArchiveModule>.Self.GetAppearUnit(AppearPartEnum.Hair, true));

                // The next page shows once the last one has hidden and the camera has moved.
                EngineLoop.Tick(0.6f);
                // A tab click switches the title, the visible page and the lit tab two frames
                // later.
                creator.Find("Tabs/Head").GetComponent<Button>().onClick.Invoke();
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                Assert.Equal("Face", creator.Find("Title").GetComponent<TMPro.TextMeshProUGUI>().text);
                Assert.False(creator.Find("Pages/Hair").gameObject.activeSelf);
                Assert.True(creator.Find("Pages/Head").gameObject.activeSelf);
                Assert.False(creator.Find("Tabs/Hair/Lit").gameObject.activeSelf);

                // Choosing a sex sets the player at once and swaps which of the two sex buttons is
                // shown.
                creator.Find("Sex/Woman").GetComponent<Button>().onClick.Invoke();
                Assert.False(Player.Self.IsMan);
                Assert.True(creator.Find("Sex/Woman").gameObject.activeSelf);
                Assert.False(creator.Find("Sex/Man").gameObject.activeSelf);

                // Esc does not leave the creator; confirm plays the game, giving back the motion blur
                // it turned off.
                Assert.False((bool)Singleton<Cyrivan.OptionNs.OptionsMgr>.Self.MotionBlur);
                MessageManager.Instance.Dispatch("EscState", null);
                EngineLoop.Tick(0.02f);
                // Esc leaves the creator state as it was.
                Assert.Equal(StateType.EditPlayer, UIStateMgr.Instance.currentState.type);
                creator.Find("Confirm").GetComponent<Button>().onClick.Invoke();
                EngineLoop.Tick(0.02f);
                // Confirm goes straight to play in one frame and turns motion blur back on.
                Assert.Equal(StateType.Play, UIStateMgr.Instance.currentState.type);
                Assert.True((bool)Singleton<Cyrivan.OptionNs.OptionsMgr>.Self.MotionBlur);
                // The game is played with the look made.
                Assert.False(Player.Self.IsMan);
                // The hair chosen earlier is unchanged, so switching the sex did not reset it.
                Assert.Equal("Appear/Male:Hair02", Module<CustomActorAppearArchiveModule>.Self.GetAppearUnit(AppearPartEnum.Hair, true));
            }
        }
        [Fact]
        public void ThePauseMenusSaveOptionsAndGuidePanelsEachHideTheMenuUntilClosedOrEscaped()
        {
            using (new StartedGame())
            {
                EngineLoop.Tick(0.02f);
                // The pause menu is opened first; each of its panels opens during the click, with
                // no frame needed, and hides the menu.
                MessageManager.Instance.Dispatch("EscState", null);
                EngineLoop.Tick(0.02f);
                GameObject menu = Screen("EscPanel").gameObject;

                menu.transform.Find("Options").GetComponent<Button>().onClick.Invoke();
                Transform options = Screen("newoptionPanel");
                Assert.False(menu.activeSelf);
                // The language is not changed in game.
                Assert.False(options.Find("Language").gameObject.activeSelf);
                // Esc closes the open panel, not the whole pause menu. One frame later the options
                // panel is destroyed and the menu shown again.
                MessageManager.Instance.Dispatch("EscState", null);
                EngineLoop.Tick(0.02f);
                Assert.True(options == null);
                Assert.True(menu.activeSelf);

                menu.transform.Find("Save").GetComponent<Button>().onClick.Invoke();
                Transform archive = Screen("ArchiveUI");
                Assert.False(menu.activeSelf);
                archive.Find("Save").GetComponent<Button>().onClick.Invoke();
                // The archive panel's Save writes the current player's save file during the click.
                Assert.True(System.IO.File.Exists(Cyrivan.ArchiveNs.Archive.CurPlayerPath));
                // Close needs a frame to destroy the panel and show the menu again.
                archive.Find("Close").GetComponent<Button>().onClick.Invoke();
                EngineLoop.Tick(0.02f);
                Assert.True(archive == null);
                Assert.True(menu.activeSelf);

                menu.transform.Find("Guide").GetComponent<Button>().onClick.Invoke();
                Transform guide = Screen("GuideContent");
                Assert.False(menu.activeSelf);
                // After the guide is cancelled, the state is still the pause menu, so its panels
                // do not replace that state.
                guide.Find("Cancel").GetComponent<Button>().onClick.Invoke();
                EngineLoop.Tick(0.02f);
                Assert.True(menu.activeSelf);
                Assert.Equal(StateType.EscPanel, UIStateMgr.Instance.currentState.type);

                // Only with no panel open does Esc close the pause menu back to play.
                MessageManager.Instance.Dispatch("EscState", null);
                EngineLoop.Tick(0.02f);
                Assert.Equal(StateType.Play, UIStateMgr.Instance.currentState.type);
            }
        }
        [Fact]
        public void TheMenuKeysOpenTheMainMenuOnTheirPageTheSameKeyOrEscClosesItAndAVillagersShopOpensOverPlay()
        {
            using (new StartedGame())
            {
                UIStateMgr ui = UIStateMgr.Instance;
                EngineLoop.Tick(0.02f);
                // The page argument picks which page the menu opens on. It also shows the
                // background and sets the pause flag.
                MessageManager.Instance.Dispatch("ShowMainMenu", new object[] { MainMenuPage.Synthesis });
                EngineLoop.Tick(0.02f);
                Assert.Equal(StateType.InGameMenu, ui.currentState.type);
                // The menu is instantiated, so Unity names it with the "(Clone)" suffix.
                Transform menu = Screen("InGameMenu(Clone)");
                Assert.True(menu.gameObject.activeInHierarchy);
                Assert.True(menu.Find("Synthesis").gameObject.activeSelf);
                Assert.False(menu.Find("Package").gameObject.activeSelf);
                Assert.True(UIStateComm.Instance.bg.activeSelf);
                Assert.True(GameFlag.Instance.HasFlag(Flag.Pause));

                // The same key again closes the menu. The menu is hidden and taken off the root,
                // not destroyed, and the background goes with it.
                MessageManager.Instance.Dispatch("ShowMainMenu", new object[] { MainMenuPage.Synthesis });
                EngineLoop.Tick(0.02f);
                Assert.Equal(StateType.Play, ui.currentState.type);
                Assert.False(menu.gameObject.activeSelf);
                Assert.Null(Screen("InGameMenu(Clone)"));
                Assert.False(UIStateComm.Instance.bg.activeSelf);

                // Kept, it opens again on the page asked for.
                MessageManager.Instance.Dispatch("ShowMainMenu", new object[] { MainMenuPage.Package });
                EngineLoop.Tick(0.02f);
                // Reopening gives back the same instance, now on the Package page, with the other
                // page hidden.
                Assert.Same(menu, Screen("InGameMenu(Clone)"));
                Assert.True(menu.Find("Package").gameObject.activeSelf);
                Assert.False(menu.Find("Synthesis").gameObject.activeSelf);
                MessageManager.Instance.Dispatch("EscState", null);
                EngineLoop.Tick(0.02f);
                Assert.Equal(StateType.Play, ui.currentState.type);

                // A villager's shop, asked from play.
                MessageManager.Instance.Dispatch("ToggleStore", new object[] { 1 });
                EngineLoop.Tick(0.02f);
                Assert.Equal(StateType.NpcMarket, ui.currentState.type);
                Transform shop = Screen("StoreUI_NPC");
                Assert.True(shop.gameObject.activeSelf);
                MessageManager.Instance.Dispatch("EscState", null);
                EngineLoop.Tick(0.02f);
                Assert.Equal(StateType.Play, ui.currentState.type);
                Assert.True(shop == null);
                Assert.False(GameFlag.Instance.HasFlag(Flag.Pause));
            }
        }
        [Fact]
        public void UsingAnAutomataOpensItsMenuWithItsOwnInputUntilEsc()
        {
            using (new StartedGame())
            {
                EngineLoop.Tick(0.02f);
                // An automata is placed on the farm at cell (0, 0) facing Up. Its placed unit is
                // cast to get the machine id, which is then used.
                Cyrivan.HomeNs.UnitObjInfo placed = Module<Cyrivan.HomeNs.FarmModule>.Self.PutUnit(Cyrivan.ItemSystem.ItemObject.CreateItem(8000001), new Cyrivan.HomeViewerNs.CeilIndex(0, 0), Cyrivan.HomeNs.Rotation.Up);
                Module<AutomataMgr>.Self.UseMachine(((Cyrivan.HomeNs.AutomataMachine)placed.unit).MachineId, 1);
                EngineLoop.Tick(0.02f);
                // One frame opens the machine's menu and switches to the machine's own input
                // solution.
                Assert.Equal(StateType.AutomataMachine, UIStateMgr.Instance.currentState.type);
                Transform menu = Screen("AutomataMachine");
                Assert.True(menu.gameObject.activeSelf);
                Assert.Equal(SolutionType.AutomataMachine, InputSolutionModule.Self.Current);
                // Esc destroys the menu and gives back gaming input in one frame.
                MessageManager.Instance.Dispatch("EscState", null);
                EngineLoop.Tick(0.02f);
                Assert.Equal(StateType.Play, UIStateMgr.Instance.currentState.type);
                Assert.True(menu == null);
                Assert.Equal(SolutionType.Gaming, InputSolutionModule.Self.Current);
            }
        }
        [Fact]
        public void AConsoleCutsceneTakesThePlayersInputAndTheHudUntilItEnds()
        {
            using (new StartedGame())
            {
                EngineLoop.Tick(0.02f);
                GameObject hud = Screen("PlayUI").gameObject;
                // The console command returns true when it ran. The cutscene state is current at
                // once, with no frame needed, and takes all input away.
                Assert.True(Commonder.Cmd.Self.Execute("ShowCG"));
                Assert.Equal(StateType.CutScene, UIStateMgr.Instance.currentState.type);
                Assert.Equal(SolutionType.Empty, InputSolutionModule.Self.Current);

                // It ends on its last frame (the next one here), and the minimap fades back in; the
                // cutscene state leaves (giving the input back) in the frame after.
                EngineLoop.Tick(0.3f);
                EngineLoop.Tick(0.02f);
                Assert.Equal(StateType.Play, UIStateMgr.Instance.currentState.type);
                Assert.Equal(SolutionType.Gaming, InputSolutionModule.Self.Current);
                Assert.True(hud.activeSelf);
                Assert.True(UIStateComm.Instance.miniMap.activeSelf);
                // Motion blur is back on once the cutscene has left.
                Assert.True((bool)Singleton<Cyrivan.OptionNs.OptionsMgr>.Self.MotionBlur);
            }
        }
        [Fact]
        public void ThePlayersDeathUnwindsToPlayAndOpensThePauseMenuWhichEscCannotClose()
        {
            using (new StartedGame())
            {
                EngineLoop.Tick(0.02f);
                // The in-game menu is open when the player dies.
                MessageManager.Instance.Dispatch("ShowMainMenu", new object[] { MainMenuPage.Package });
                EngineLoop.Tick(0.02f);
                // The console kill of actor 0 is what kills the player here.
                Assert.True(Commonder.Cmd.Self.Execute("KillActor 0"));
                // The player dies on the next frame; the menu comes the frame after.
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                // Death replaces the open menu with the pause menu. Its Resume is hidden while
                // Save stays available.
                Assert.Equal(StateType.EscPanel, UIStateMgr.Instance.currentState.type);
                Assert.Null(Screen("InGameMenu(Clone)"));
                Transform menu = Screen("EscPanel");
                Assert.False(menu.Find("Resume").gameObject.activeSelf);
                Assert.True(menu.Find("Save").gameObject.activeSelf);
                // Esc does not close this pause menu, and the time scale stays at zero.
                MessageManager.Instance.Dispatch("EscState", null);
                EngineLoop.Tick(0.02f);
                Assert.Equal(StateType.EscPanel, UIStateMgr.Instance.currentState.type);
                Assert.Equal(0f, Time.timeScale);
                // Only an explicit pop closes it, after which the time scale goes back to one on
                // the next frame.
                MessageManager.Instance.Dispatch("PopUiState", null);
                EngineLoop.Tick(0.02f);
                Assert.Equal(1f, Time.timeScale);
            }
        }
    }
}
