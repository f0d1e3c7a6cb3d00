/*
 * Drives the home and farm through simulated input: each test starts a game at home with items
 * added by console command, then taps keys, clicks the mouse or right-clicks UI slots, running a
 * few engine frames after each so the UI state machine can react before anything is asserted. The
 * helpers share one timing rule: a key or button is held for one frame and released for two.
 * PutDown chains opening the bag, entering building mode, placing the piece and closing the bag.
 * Home's Dispose removes farm viewers and built objects before the game itself ends. Checks read
 * back the UI state type, bag counts and machine state after each step.
 */
using System.Linq;
using Commonder;
using Cyrivan;
using Cyrivan.HomeNs;
using Cyrivan.HomeViewerNs;
using Cyrivan.ItemSystem;
using Cyrivan.ModuleNs;
using Cyrivan.UISystemNs;
using Cyrivan.UISystemNs.MainMenu.PackageUI;
using InControl;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    // The home and farm as the player uses them from the start: pieces from the console's items
    // put down in building mode from the bag, then the chest, machines, box and bed at the keys.
    public class HomeJobsTests
    {
        /// <summary>
        /// Each tick advances the engine by 0.05 seconds, so Frames(20) is one second of engine
        /// time.
        /// </summary>
        internal static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                EngineLoop.Tick(0.05f);
            }
        }

        /// <summary>
        /// The key is held for exactly one frame so the press is seen once, then released with two
        /// more frames so the release and any screen change it causes finish before the caller
        /// asserts.
        /// </summary>
        internal static void Tap(Key key)
        {
            InputManager.SetKey(key, true);
            Frames(1);
            InputManager.SetKey(key, false);
            Frames(2);
        }

        /// <summary>
        /// Calls the slot's click handler directly with a right-button event instead of going
        /// through the event system, then runs two frames so the result shows.
        /// </summary>
        static void RightClick(Component cell)
        {
            cell.GetComponent<IPointerClickHandler>().OnPointerClick(new PointerEventData { button = PointerEventData.InputButton.Right });
            Frames(2);
        }

        /// <summary>
        /// Enumerating a Transform yields only its direct children, so only screens directly under
        /// the UI root are searched; matching is by name prefix, and null comes back when no such
        /// screen is open, which is how closed screens are asserted.
        /// </summary>
        internal static Transform Screen(string name)
        {
            return UIStateComm.Instance.UiRoot.transform.Cast<Transform>().FirstOrDefault(t => t.name.StartsWith(name));
        }

        /// <summary>
        /// Returns the index of the first bar entry holding the item, skipping empty (null)
        /// entries, or -1 when none does; callers index slot arrays with it, so an absent item
        /// fails there with an out-of-range error.
        /// </summary>
        internal static int BarSlot(int itemId)
        {
            return System.Array.FindIndex(Module<Player>.Self.bag.itemBar.itemBarItems, i => i != null && i.ItemDataId == itemId);
        }

        // The game started and the player at home, with the console's items; the farm's pieces
        // shown and the scene objects built are taken away before the game ends (FarmModule
        // leaves its pieces in the scene).
        internal class Home : System.IDisposable
        {
            /// <summary>
            /// Disposed last in Dispose, after the scene objects are gone.
            /// </summary>
            readonly StartedGame game = new StartedGame();
            /// <summary>
            /// Objects made by Build, destroyed on Dispose.
            /// </summary>
            readonly System.Collections.Generic.List<GameObject> built = new System.Collections.Generic.List<GameObject>();

            /// <summary>
            /// Two frames let the new game settle before the player is sent home, and four more let
            /// the home load before items are added; each item string is the argument to
            /// "AddPackageItem", and any command that fails stops the test at once.
            /// </summary>
            public Home(string[] items)
            {
                Frames(2);
                Assert.True(Cmd.Self.Execute("GoHome"));
                Frames(4);
                foreach (string item in items)
                {
                    Assert.True(Cmd.Self.Execute("AddPackageItem " + item));
                }
            }

            // A scene object the player acts on, a step ahead of the player.
            public void Build<T>() where T : Component
            {
                // The object is named after the component type; PlayerTargetMultiAction is added
                // first, so it is already on the object when T is added, and two frames run before
                // the test acts on it.
                GameObject go = new GameObject(typeof(T).Name);
                go.transform.position = new Vector3(0f, 0f, 1f);
                go.AddComponent<PlayerTargetMultiAction>();
                go.AddComponent<T>();
                built.Add(go);
                Frames(2);
            }

            public void Dispose()
            {
                // Object.Destroy is deferred by Unity to the end of the frame, so the zero-length
                // tick after the loops makes the farm viewers and built objects actually go before
                // the game is disposed.
                foreach (UnitObjInfo info in Module<FarmModule>.Self.Units)
                {
                    Object.Destroy(info.viewer.gameObject);
                }
                built.ForEach(Object.Destroy);
                EngineLoop.Tick(0f);
                game.Dispose();
            }
        }

        /// <summary>
        /// With params, a test may pass no items at all, as the bed test does.
        /// </summary>
        internal static Home AtHome(params string[] items)
        {
            return new Home(items);
        }

        // The bag opened (B), the piece in the item bar used (right click), the cell ahead taken
        // (W) and the piece put there (Return); then the bag is closed (Esc).
        internal static UnitObjInfo PutDown(int itemId)
        {
            // B opens the bag, whose page is found under the in-game menu screen.
            Tap(Key.B);
            PackageUICtr page = Screen("InGameMenu").GetComponentInChildren<PackageUICtr>();
            RightClick(page.GetComponentsInChildren<PlayerItemBarSlot>(true)[BarSlot(itemId)]);
            // Right-clicking a placeable piece must have switched to building mode.
            Assert.Equal(UIStateMgr.StateType.FarmBuilding, UIStateMgr.Instance.currentState.type);
            Tap(Key.W);
            Tap(Key.Return);
            Tap(Key.Escape);
            Assert.Equal(UIStateMgr.StateType.Play, UIStateMgr.Instance.currentState.type);
            // Every caller adds only one of the piece, so none may be left once it is placed.
            Assert.Equal(0, Module<Player>.Self.bag.GetItemCount(itemId));
            Vector3 pos = Module<Player>.Self.GamePos;
            // The cell is rebuilt from the player's position rounded to whole cells, one step
            // along z; for a player at (2.4, 0, 3.6) that is cell (2, 5).
            return Module<FarmModule>.Self.GetUnitInfo(new CeilIndex(Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.z) + 1));
        }

        [Fact]
        public void AChestPutDownFromTheBagStoresItemsAndGivesThemBack()
        {
            // The first item is the piece put down; the five of the second are moved to the chest
            // and back.
            using (AtHome("8000010 1", "2000001 5"))
            {
                // The cast also checks the placed unit's type, failing the test if it is not a
                // StorageUnit.
                StorageUnit chest = (StorageUnit)PutDown(8000010).unit;
                // F acts on the cell ahead, opening the chest's storage screen.
                Tap(Key.F);
                Assert.Equal(UIStateMgr.StateType.Storeage, UIStateMgr.Instance.currentState.type);
                StoreageUICtr screen = Screen("StoreageUI").GetComponent<StoreageUICtr>();
                // Right-clicking the bag-side slot in the storage screen moves the whole stack of
                // five into the chest.
                RightClick(screen.GetComponentsInChildren<PlayerItemBarSlot>(true)[BarSlot(2000001)]);
                Assert.Equal(5, chest.Storeage.GetItemCount(2000001));
                Assert.Equal(0, Module<Player>.Self.bag.GetItemCount(2000001));
                // The chest holds only that stack, so its first icon is it; right-clicking moves
                // all five back.
                RightClick(screen.storeageGrid.allIcons[0]);
                Assert.Equal(0, chest.Storeage.GetItemCount(2000001));
                Assert.Equal(5, Module<Player>.Self.bag.GetItemCount(2000001));
                Tap(Key.Escape);
                Assert.Equal(UIStateMgr.StateType.Play, UIStateMgr.Instance.currentState.type);
            }
        }

        internal static void Click()
        {
            // Same timing as Tap, for the left mouse button; it uses the held item on the target
            // ahead.
            InputManager.SetMouse(Mouse.LeftButton, true);
            Frames(1);
            InputManager.SetMouse(Mouse.LeftButton, false);
            Frames(2);
        }

        // Game minutes pass (one a real second) with the player at play.
        internal static void Minutes(int count)
        {
            // A full second per tick, unlike Frames, so Minutes(20) is twenty game minutes in
            // twenty ticks.
            for (int i = 0; i < count; i++)
            {
                EngineLoop.Tick(1f);
            }
        }

        [Fact]
        public void AGeneratorIsPutDownInBuildingModeAndEscLeavesItInTheBag()
        {
            using (AtHome("8000002 1"))
            {
                // The first Esc leaves building mode back to the bag with nothing placed; the
                // second closes the bag so PutDown starts from play.
                Tap(Key.B);
                RightClick(Screen("InGameMenu").GetComponentInChildren<PackageUICtr>().GetComponentsInChildren<PlayerItemBarSlot>(true)[BarSlot(8000002)]);
                Assert.NotNull(Screen("FarmEditUI"));
                Tap(Key.Escape);
                Assert.Equal(UIStateMgr.StateType.InGameMenu, UIStateMgr.Instance.currentState.type);
                Assert.Null(Screen("FarmEditUI"));
                Assert.Empty(Module<FarmModule>.Self.Units);
                Tap(Key.Escape);

                UnitObjInfo info = PutDown(8000002);
                Assert.IsType<PowerMachine>(info.unit);
                // The search includes inactive children, so the tips component only has to exist,
                // not be shown.
                Assert.NotNull(info.viewer.GetComponentInChildren<UITimeTipsCtr>(true));
            }
        }

        // A slot clicked (its release equips it) goes to building mode; Return's release there
        // is not the bag's.
        [Fact]
        public void APieceClickedInTheBagIsPutDownWithReturnAndNoSecondBuildingModeOpens()
        {
            // Two pieces are given so that, with exactly one placed, one remains in the bag.
            using (AtHome("8000002 2"))
            {
                Tap(Key.B);
                InputManager.SetMouse(Mouse.LeftButton, true);
                Frames(1);
                // The slot's onClick is invoked while the left button is down, so the release that
                // follows lands in building mode.
                Screen("InGameMenu").GetComponentInChildren<PackageUICtr>().GetComponentsInChildren<PlayerItemBarSlot>(true)[BarSlot(8000002)].selectableBg.onClick.Invoke();
                InputManager.SetMouse(Mouse.LeftButton, false);
                Frames(2);
                Assert.Equal(UIStateMgr.StateType.FarmBuilding, UIStateMgr.Instance.currentState.type);
                Tap(Key.W);
                Tap(Key.Return);
                Tap(Key.Escape);
                Assert.Equal(UIStateMgr.StateType.Play, UIStateMgr.Instance.currentState.type);
                // One piece left shows that only one was placed.
                Assert.Equal(1, Module<Player>.Self.bag.GetItemCount(8000002));
            }
        }

        // The last count picker the automata's menu opened, confirmed.
        internal static void ConfirmCount()
        {
            // Throws when no picker is found; the confirm button's onClick is invoked directly and
            // no frames run, so the caller's next Tap supplies them.
            NumberSelectCtr picker = Screen("AutomataMachine").Find("NumberSelect").GetComponentsInChildren<NumberSelectCtr>().Last();
            picker.transform.Find("Confirm").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        }

        [Fact]
        public void AnAutomataPutDownShowsItsTimeBarAndMakesItsRecipe()
        {
            // Eleven of the second item cover both the fuel and the recipe run.
            using (AtHome("8000001 1", "2000001 11"))
            {
                UnitObjInfo info = PutDown(8000001);
                AutomataMachineTimeSlider bar = info.viewer.GetComponentInChildren<AutomataMachineTimeSlider>();
                Tap(Key.F);
                Assert.Equal(UIStateMgr.StateType.AutomataMachine, UIStateMgr.Instance.currentState.type);
                // Fuel (the shortcut key) and a run of the recipe (Return), each confirmed in the
                // count picker.
                InputManager.SetMouse(Mouse.RightButton, true);
                // The right button is held for one frame and released for one, which brings up the
                // count picker confirmed next.
                Frames(1);
                InputManager.SetMouse(Mouse.RightButton, false);
                Frames(1);
                ConfirmCount();
                Tap(Key.Return);
                ConfirmCount();
                Tap(Key.Escape);
                // After both confirmations none of the eleven is left in the bag.
                Assert.Equal(0, Module<Player>.Self.bag.GetItemCount(2000001));

                // Two made, one each quarter of an hour; the bar shows how many are done.
                Minutes(20);
                // At twenty minutes, with one made each fifteen, one of two is done, so the bar is
                // half filled: 1 / 2 = 0.5.
                Assert.Equal(0.5f, bar.transform.Find("Bar").GetComponent<UnityEngine.UI.Image>().fillAmount);
                // Fifteen more make thirty-five minutes, past the thirty both need; F collects,
                // and twenty frames (one second) let the items reach the bag.
                Minutes(15);
                Tap(Key.F);
                Frames(20);
                Assert.Equal(2, Module<Player>.Self.bag.GetItemCount(1500000));
            }
        }

        [Fact]
        public void ADryingMachineTakesTheHeldItemAndGivesOneDriedBack()
        {
            using (AtHome("8000007 1"))
            {
                DryingMachine machine = (DryingMachine)PutDown(8000007).unit;
                // The item is added only after placing, so the next click uses it on the machine.
                Assert.True(Cmd.Self.Execute("AddPackageItem 1500000 1"));
                Click();
                Assert.Equal(0, Module<Player>.Self.bag.GetItemCount(1500000));
                Click();
                // Twelve minutes pass before the machine must report dried items, which F then
                // hands back.
                Minutes(12);
                Assert.True(machine.CheckHasDryedMats());
                Tap(Key.F);
                Assert.Equal(1, Module<Player>.Self.bag.GetItemCount(1500000));
            }
        }

        [Fact]
        public void APlantingBoxIsPlantedWateredAndHarvested()
        {
            using (AtHome("8000003 1"))
            {
                // The seed is added only after the box is placed, so the click plants it from the
                // hand.
                PlantingBoxUnit box = (PlantingBoxUnit)PutDown(8000003).unit;
                Assert.True(Cmd.Self.Execute("AddPackageItem 6000001 1"));
                Click();
                Assert.True(box.HasPlant);
                Assert.Equal(0, Module<Player>.Self.bag.GetItemCount(6000001));
                Assert.True(Cmd.Self.Execute("AddPackageItem 6100001 1"));
                Click();
                // The second item raises the box's nutrient into the 49 to 50 range.
                Assert.InRange(box.CurrentNutrient, 49f, 50f);
                // F before ripening leaves the plant in the box.
                Tap(Key.F);
                Assert.True(box.HasPlant);
                Minutes(3);
                Assert.True(box.PlantRiped);
                Tap(Key.F);
                Assert.False(box.HasPlant);
                // The harvest is checked as a range, 2 to 4, not an exact count.
                Assert.InRange(Module<Player>.Self.bag.GetItemCount(1500000), 2, 4);
            }
        }

        [Fact]
        public void GoingToBedInTheEveningWakesThePlayerNextMorning()
        {
            using (Home home = AtHome())
            {
                home.Build<Cyrivan.DoodadNs.Bed>();
                // The clock is set to hour 20 of day 1, so using the bed must carry it into day 2.
                TimeManager.Self.SetDateTime(new Fenbemex.GameDateTime(1, 1, 1, 20, 0, 0), false, TimeManager.JumpingType.Test);
                Tap(Key.F);
                Assert.Equal(2, TimeManager.Self.Day);
                Assert.Equal(TimeManager.Self.EndSleepHour, TimeManager.Self.Hour);
            }
        }

        [Fact]
        public void TheWorkshopsBenchMakesAnAxeWithItsCreateButton()
        {
            using (Home home = AtHome("2000001 2", "1500000 1"))
            {
                // The bench gets two of one item and one of another, the inputs for the axe it
                // makes.
                home.Build<SynthesisMachineCtr>();
                Tap(Key.F);
                Assert.Equal(UIStateMgr.StateType.SythnesGame, UIStateMgr.Instance.currentState.type);
                UnityEngine.UI.Button create = Screen("SythnesGameUI").Find("Create").GetComponent<UnityEngine.UI.Button>();
                Assert.True(create.interactable);
                create.onClick.Invoke();
                Frames(30);
                Assert.Equal(1, Module<Player>.Self.bag.GetItemCount(1004001));
                Assert.Equal(0, Module<Player>.Self.bag.GetItemCount(2000001));
                // With the two inputs used up, Create is no longer usable.
                Assert.False(create.interactable);
                // What was made shows in the reward box; Esc closes it, and then the bench.
                Assert.True(UIStateComm.Instance.transform.Find("Reward/Box").gameObject.activeSelf);
                Tap(Key.Escape);
                // The first Esc closes only the reward box, so the bench's state stays.
                Assert.Equal(UIStateMgr.StateType.SythnesGame, UIStateMgr.Instance.currentState.type);
                Tap(Key.Escape);
                Assert.Equal(UIStateMgr.StateType.Play, UIStateMgr.Instance.currentState.type);
                Assert.Null(Screen("SythnesGameUI"));
            }
        }
    }
}
