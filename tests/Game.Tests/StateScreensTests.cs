/*
 * Drives a started game through ticks, simulated keys (Tap from PlayerTests), dispatched messages
 * and direct button clicks. At every step into or out of a screen it checks two things together:
 * the type at the top of UIStateMgr and the solution InputSolutionModule has current. Screens are
 * found by name under UIStateComm's uiRoot. A closed one is checked with "== null" because Unity's
 * overloaded equality treats a destroyed object as null, which Assert.Null would not see. Each
 * test runs in its own StartedGame and destroys any scene objects it created before that game is
 * disposed.
 */
using Cyrivan;
using Cyrivan.InputSolutionNs;
using Cyrivan.MessageSystem;
using Cyrivan.ModuleNs;
using Cyrivan.TreasureRevealerNs;
using Cyrivan.UISystemNs;
using InControl;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using StateType = Cyrivan.UISystemNs.UIStateMgr.StateType;
using static Game.Tests.PlayerTests;

namespace Game.Tests
{
    // The UI states the game pushes, the screens they put up and the way back to play; the
    // HUD's marks, the box viewer, the options screen and the main menu's map page.
    public class StateScreensTests
    {
        static Transform Screen(string name)
        {
            // Transform.Find looks only at direct children of uiRoot by exact name and returns
            // null when nothing matches.
            return UIStateComm.Instance.uiRoot.transform.Find(name);
        }

        static StateType Current
        {
            // Reads the state now on top of the UI state stack, so it changes as states are pushed
            // and popped.
            get { return UIStateMgr.Instance.currentState.type; }
        }

        [Fact]
        public void TheTreasureAndCaptureKeysOpenTheirStatesAndEscGivesPlayBack()
        {
            using (new StartedGame())
            {
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                // The scene's treasure finder.
                GameObject revealer = new GameObject("TreasureRevealer");
                // With this component in the scene the R key has a finder to open its state on.
                revealer.AddComponent<TreasureRevealer>();

                Tap(Key.R);
                // The treasure state needs a tick after the key before it is current; the F5
                // capture state below is current right after Tap.
                EngineLoop.Tick(0.02f);
                Assert.Equal(StateType.TreasureRevealer, Current);
                Transform screen = Screen("TreasureRevealerUI");
                Assert.NotNull(screen);
                // Releaver is the solution's name as the enum spells it.
                Assert.Equal(SolutionType.Releaver, InputSolutionModule.Self.Current);
                Tap(Key.Escape);
                EngineLoop.Tick(0.02f);
                Assert.Equal(StateType.Play, Current);
                // The screen's Transform was captured while open, and comparing it to null
                // confirms Esc destroyed it.
                Assert.True(screen == null);
                Assert.Equal(SolutionType.Gaming, InputSolutionModule.Self.Current);

                Tap(Key.F5);
                Assert.Equal(StateType.CamCapture, Current);
                Assert.Equal(SolutionType.CamCapture, InputSolutionModule.Self.Current);
                Tap(Key.Escape);
                EngineLoop.Tick(0.02f);
                Assert.Equal(StateType.Play, Current);
                Assert.Equal(SolutionType.Gaming, InputSolutionModule.Self.Current);
                Object.Destroy(revealer);
            }
        }

        [Fact]
        public void ALetterAFestivalGiftAndTheDartsOpenOnTheirMessagesAndTheirCloseGivesPlayBack()
        {
            using (new StartedGame())
            {
                EngineLoop.Tick(0.02f);
                // The letter id travels as the single element of the message's argument array.
                MessageManager.Instance.Dispatch("ShowLetter", new object[] { 1001 });
                EngineLoop.Tick(0.02f);
                Assert.Equal(StateType.Letter, Current);
                Transform letter = Screen("LetterUI");
                Assert.Equal("You fell asleep.", letter.Find("Text").GetComponent<TMPro.TextMeshProUGUI>().text);
                Assert.Equal(SolutionType.Dialog, InputSolutionModule.Self.Current);
                // Invoking onClick runs the button's listeners directly, with no pointer event or
                // raycast needed.
                letter.Find("Close").GetComponent<Button>().onClick.Invoke();
                EngineLoop.Tick(0.02f);
                Assert.Equal(StateType.Play, Current);
                Assert.True(letter == null);
                Assert.Equal(SolutionType.Gaming, InputSolutionModule.Self.Current);

                int taken = 0;
                // The second argument is the callback the gift screen runs on confirm; counting
                // its calls lets the test see it ran exactly once.
                MessageManager.Instance.Dispatch("ShowFestivalGiftUI", new object[] { new Cyrivan.Festival.GiftData { itemId = 2000001, count = 3 }, (System.Action)(() => taken++) });
                EngineLoop.Tick(0.02f);
                Transform gift = Screen("FestivalGiftUI");
                // The count of 3 shows up as a " x3" suffix after the item's name.
                Assert.EndsWith(" x3", gift.Find("Gift").GetComponent<TMPro.TextMeshProUGUI>().text);
                gift.Find("Confirm").GetComponent<Button>().onClick.Invoke();
                EngineLoop.Tick(0.02f);
                Assert.Equal(1, taken);
                Assert.Equal(StateType.Play, Current);
                Assert.True(gift == null);

                // The darts game takes the input until its state is popped.
                MessageManager.Instance.Dispatch("DartsUI", null);
                EngineLoop.Tick(0.02f);
                Assert.Equal(StateType.DartGameUI, Current);
                Assert.Equal(SolutionType.MiniDarts, InputSolutionModule.Self.Current);
                // The darts state closes on a dispatched PopUiState, not a key.
                MessageManager.Instance.Dispatch("PopUiState", null);
                EngineLoop.Tick(0.02f);
                Assert.Equal(StateType.Play, Current);
                Assert.Equal(SolutionType.Gaming, InputSolutionModule.Self.Current);
            }
        }

        [Fact]
        public void UsingAGuildBoardOpensTheRankingAndEscGivesPlayBack()
        {
            using (new StartedGame())
            {
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                Transform player = Player.Self.actor.transform;
                GameObject board = Object.Instantiate(UiStateTests.TestPrefab("Ui/GuildBoard"));
                // The board is put one unit straight ahead of the player, and the next two ticks
                // let the game register it as what the player faces before F is pressed.
                board.transform.position = player.position + player.forward;
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);

                Tap(Key.F);
                EngineLoop.Tick(0.02f);
                Assert.Equal(StateType.GuildRank, Current);
                Transform rank = Screen("GuildRankUI");
                // The screen shows the player's ranking from GuildRankingManager as plain ToString
                // text.
                Assert.Equal(Module<Cyrivan.GuildRanking.GuildRankingManager>.Self.GetPlayerRanking().ToString(), rank.Find("Ranking").GetComponent<TMPro.TextMeshProUGUI>().text);
                Assert.Equal(SolutionType.UIBase, InputSolutionModule.Self.Current);
                Tap(Key.Escape);
                EngineLoop.Tick(0.02f);
                Assert.Equal(StateType.Play, Current);
                Assert.True(rank == null);
                Assert.Equal(SolutionType.Gaming, InputSolutionModule.Self.Current);
                Object.Destroy(board);
            }
        }

        [Fact]
        public void TheHudShowsTheTalkKeyOverAVillagerThePlayerFacesAndAHitNumberWhereThePlayerIsHurt()
        {
            using (new StartedGame())
            {
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                Cyrivan.ActorNs.Actor emily = Cyrivan.ActorNs.ActorMgr.Self.Get(4000001);
                Cyrivan.ActorNs.Actor me = Player.Self.actor;
                // Setting the player 1.5 units behind the villager along the player's own forward
                // leaves her 1.5 units ahead, so the player faces her.
                me.gamePos = emily.gamePos - me.Forward * 1.5f;
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                Transform hints = UIStateComm.Instance.focusUI.transform.Find("Tooltips");
                Assert.True(hints.gameObject.activeInHierarchy);
                // The first tooltip names F as the key for the villager.
                Assert.Equal("F", hints.GetChild(0).Find("Key").GetComponent<TMPro.TextMeshProUGUI>().text);
                // Now the villager is 10 units behind the player, so the ticks that follow clear
                // every tooltip.
                me.gamePos = emily.gamePos + me.Forward * 10f;
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                Assert.Equal(0, hints.childCount);
                Transform player = me.transform;

                // A rolling rock of the scene hits the player.
                GameObject rock = new GameObject("Rock");
                rock.transform.position = player.position;
                // A trigger sphere sitting on the player's position overlaps the player on the
                // next tick, and that overlap brings the RollRock hit.
                rock.AddComponent<SphereCollider>().isTrigger = true;
                rock.AddComponent<Cyrivan.GearSystem.RollRock>();
                float hp = Player.Self.actor.hp;
                EngineLoop.Tick(0.02f);
                Transform hurt = UIStateComm.Instance.focusUI.transform.Find("HitNumbers/Hurt0");
                Assert.True(hurt.gameObject.activeInHierarchy);
                // The number shown is the absolute integer hp change, for example hp going from
                // 100 to 87.5 gives |(int)-12.5| = 12.
                Assert.Equal(Mathf.Abs((int)(Player.Self.actor.hp - hp)).ToString(), hurt.GetComponentInChildren<Text>().text);
                EngineLoop.Tick(0.6f);
                EngineLoop.Tick(0.6f);
                // After 1.2 seconds of ticks the number's own object is switched off; activeSelf
                // is checked since the parent stays on.
                Assert.False(hurt.gameObject.activeSelf);
                Object.Destroy(rock);
            }
        }

        [Fact]
        public void ABoxUsedFromTheBagShowsWhatItHoldsAndPutsItInTheBag()
        {
            using (new StartedGame())
            {
                EngineLoop.Tick(0.02f);
                Cyrivan.ItemSystem.ItemBag bag = Player.Self.bag;
                // ForceBag puts the box into the bag itself, so it is the first icon on the
                // package page.
                bag.AddItem(Cyrivan.ItemSystem.ItemObject.CreateItem(8000004, 1), false, Cyrivan.ItemSystem.AddItemMode.ForceBag);
                MessageManager.Instance.Dispatch("ShowMainMenu", new object[] { Cyrivan.UISystemNs.MainMenu.MainMenuPage.Package });
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                var page = UIStateComm.Instance.uiRoot.GetComponentInChildren<Cyrivan.UISystemNs.MainMenu.PackageUI.PackageUICtr>();
                // A right click on the icon uses the box, and the box is out of the bag right
                // away, before any tick.
                page.packageGrid.allIcons[0].GetComponent<UnityEngine.EventSystems.IPointerClickHandler>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData { button = UnityEngine.EventSystems.PointerEventData.InputButton.Right });
                Assert.Equal(0, bag.GetItemCount(8000004));
                ReceiveItemViewer viewer = page.GetComponentInChildren<ReceiveItemViewer>();
                Assert.Equal("2", viewer.transform.Find("Groups").GetChild(0).GetChild(0).Find("Number").GetComponent<TMPro.TextMeshProUGUI>().text);
                // Input stays disabled while the viewer shows the contents.
                Assert.True(InputSolutionModule.Self.IsDisabled);
                // Thirty ticks of 0.1 give the viewer 3 seconds to play out, destroy itself and
                // put the 2 items in the bag.
                for (int i = 0; i < 30; i++)
                {
                    EngineLoop.Tick(0.1f);
                }
                Assert.True(viewer == null);
                Assert.Equal(2, bag.GetItemCount(1500000));
                Assert.False(InputSolutionModule.Self.IsDisabled);

                // A box that rolled nothing shows nothing and gives input back all the same.
                viewer = ReceiveItemViewer.AddReceiveItem(page.transform, Vector3.zero);
                // An empty array still runs the viewer's timing, so input comes back after 0.6
                // seconds of ticks even with nothing shown.
                viewer.ShowReceive(new Cyrivan.ItemSystem.ItemObject[0]);
                Assert.True(InputSolutionModule.Self.IsDisabled);
                EngineLoop.Tick(0.5f);
                EngineLoop.Tick(0.1f);
                Assert.False(InputSolutionModule.Self.IsDisabled);
            }
        }
    
        [Fact]
        public void AnOptionChangedOnTheOptionsScreenIsAppliedAndKeptThroughARestart()
        {
            string prefs;
            using (new StartedGame())
            {
                EngineLoop.Tick(0.02f);
                MessageManager.Instance.Dispatch("EscState", null);
                EngineLoop.Tick(0.02f);
                Screen("EscPanel").Find("Options").GetComponent<Button>().onClick.Invoke();
                EngineLoop.Tick(0.02f);
                Transform panel = Screen("newoptionPanel");
                // A fresh game starts with music volume at 0.5 on the slider.
                Assert.Equal(0.5f, panel.Find("Sound/MusicVolume").GetComponent<Slider>().value);
                panel.Find("Sound/MusicVolume").GetComponent<Slider>().value = 0.2f;
                panel.Find("Graphic/GraphicQuality").GetComponent<Slider>().value = 2f;
                // Moving sliders alone changes nothing until Apply runs, and then the volume and
                // quality level are set at once.
                panel.Find("Apply").GetComponent<Button>().onClick.Invoke();
                Assert.Equal(0.2f, Cyrivan.AudioNs.AudioPlayer.Self.BgmVolume);
                Assert.Equal(2, QualitySettings.GetQualityLevel());
                // Saved preferences are read back from the persistent data folder as text, to be
                // handed to the next game.
                prefs = System.IO.File.ReadAllText(System.IO.Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"));
            }
            // This game starts from the saved preferences text, so finding 0.2 and level 2 here
            // shows they survived a restart.
            using (new StartedGame(prefs))
            {
                EngineLoop.Tick(0.02f);
                Assert.Equal(0.2f, Cyrivan.AudioNs.AudioPlayer.Self.BgmVolume);
                Assert.Equal(2, QualitySettings.GetQualityLevel());

                // Revert gives the defaults back.
                MessageManager.Instance.Dispatch("EscState", null);
                EngineLoop.Tick(0.02f);
                Screen("EscPanel").Find("Options").GetComponent<Button>().onClick.Invoke();
                EngineLoop.Tick(0.02f);
                Transform panel = Screen("newoptionPanel");
                // Revert puts back the defaults and applies them straight away: slider and volume
                // 0.5, quality level 5.
                panel.Find("Revert").GetComponent<Button>().onClick.Invoke();
                Assert.Equal(0.5f, panel.Find("Sound/MusicVolume").GetComponent<Slider>().value);
                Assert.Equal(0.5f, Cyrivan.AudioNs.AudioPlayer.Self.BgmVolume);
                Assert.Equal(5, QualitySettings.GetQualityLevel());
            }
        }
    
        [Fact]
        public void TheMapKeyOpensTheMainMenusMapWhichTheMouseDragsAndEscCloses()
        {
            using (new StartedGame())
            {
                EngineLoop.Tick(0.02f);
                Tap(Key.M);
                // M pushes the in-game menu with no tick needed and opens it on its Map page.
                Assert.Equal(StateType.InGameMenu, Current);
                Transform page = Screen("InGameMenu(Clone)").Find("Map");
                Assert.True(page.gameObject.activeSelf);
                Assert.Equal(SolutionType.WholeMap, InputSolutionModule.Self.Current);
                // The page names the area the player is in.
                Assert.Equal("Town", page.Find("Name").GetComponent<TMPro.TextMeshProUGUI>().text);
                Transform map = page.Find("Mask/Map");
                Vector3 before = map.localPosition;

                // Held down on the map, the mouse moves it as it moves, the pointer hidden and kept
                // where the drag began (User32's cursor calls) until let go.
                InputManager.SetMouse(Mouse.LeftButton, true);
                EngineLoop.Tick(0.02f);
                // The axis is set for a single tick and then zeroed, so the map moves by that one
                // frame's delta only.
                Input.SetAxis("mouse y", -30f);
                EngineLoop.Tick(0.02f);
                Input.SetAxis("mouse y", 0f);
                // While the button is held the cursor is not in its plain visible-only mode; after
                // release it is again.
                Assert.False(UIStateComm.Instance.cursorVisibleOnly);
                InputManager.SetMouse(Mouse.LeftButton, false);
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                // A mouse y of -30 moves the map 30 units down, one map unit per axis unit.
                Assert.Equal(before.y - 30f, map.localPosition.y, 3);
                Assert.True(UIStateComm.Instance.cursorVisibleOnly);

                Tap(Key.Escape);
                EngineLoop.Tick(0.02f);
                Assert.Equal(StateType.Play, Current);
                // Esc hides the map page rather than destroying it, so the page is checked through
                // activeInHierarchy.
                Assert.False(page.gameObject.activeInHierarchy);
                Assert.Equal(SolutionType.Gaming, InputSolutionModule.Self.Current);
            }
        }
    
        [Fact]
        public void AfterTheCraftingPageWasOpenedSleepingWakesToPlay()
        {
            using (new StartedGame())
            {
                EngineLoop.Tick(0.02f);
                // K opens the same in-game menu as M, presumably on another page, and Esc returns
                // to play.
                Tap(Key.K);
                Assert.Equal(StateType.InGameMenu, Current);
                Tap(Key.Escape);
                EngineLoop.Tick(0.02f);
                Assert.Equal(StateType.Play, Current);

                // Sleeping through the night after that menu was open must still wake into play,
                // not leave StartUI up.
                StartedGame.SleepTillMorning();
                Assert.Equal(StateType.Play, Current);
                Assert.Null(Screen("StartUI"));
            }
        }
    }
}
