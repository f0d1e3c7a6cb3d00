/*
 * Presses the written screens' own buttons and cells from a fresh game and checks the money,
 * stock, stack counts, machine fuel, home name and levels that result. Screens are opened the
 * player's way: by console command, dispatched message, key, or acting on a scene object. Press
 * finds a button by path under a screen, clicks it one or more times and then runs a single frame;
 * RightClick sends a right-button pointer event to a cell. Bag reads the player's bag afresh on
 * every use, so it always follows the running game's bag.
 */
using System.Linq;
using Commonder;
using Cyrivan;
using Cyrivan.ActorNs;
using Cyrivan.HomeNs;
using Cyrivan.HomeViewerNs;
using Cyrivan.ItemSystem;
using Cyrivan.MessageSystem;
using Cyrivan.ModuleNs;
using Cyrivan.Newsstand;
using Cyrivan.StoreNs;
using Cyrivan.UISystemNs;
using Cyrivan.UISystemNs.MainMenu.PackageUI;
using Fenbemex;
using InControl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using static Game.Tests.HomeJobsTests;

namespace Game.Tests
{
    // The controls of the written screens, each pressed as the player does from a fresh game: the
    // store's trade dialog, the bag's throw-away and split windows, the automata's count picker, the
    // home's name panel, the workshop's upgrade, and the level-up notice in play.
    public class ScreenControlsTests
    {
        /// <summary>
        /// All the presses land in the same frame, and the one frame after them lets the screen
        /// react before the caller reads the results.
        /// </summary>
        static void Press(Transform screen, string path, int times = 1)
        {
            for (int i = 0; i < times; i++)
            {
                screen.Find(path).GetComponent<Button>().onClick.Invoke();
            }
            Frames(1);
        }

        static void RightClick(Component cell)
        {
            // The cell's first IPointerClickHandler receives a right-button event with no position
            // set, as a right click would deliver.
            cell.GetComponent<IPointerClickHandler>().OnPointerClick(new PointerEventData { button = PointerEventData.InputButton.Right });
        }

        static ItemBag Bag
        {
            get { return Module<Player>.Self.bag; }
        }

        [Fact]
        public void AtAStoreTwoWaresAreBoughtOneBagItemSoldAndCancelChangesNothing()
        {
            using (new StartedGame())
            {
                Frames(2);
                Assert.True(Cmd.Self.Execute("AddMoney 1000"));
                Assert.True(Cmd.Self.Execute("AddPackageItem 2000001 1"));
                MessageManager.Instance.Dispatch("ToggleStore", new object[] { 1 });
                Frames(2);
                Transform shop = Screen("StoreUI_NPC");
                Store_Npc_UI store = shop.GetComponent<Store_Npc_UI>();
                StoreManagerV40.Store stock = Module<StoreManagerV40>.Self.CurStore;

                // Right-clicking a ware opens the trade dialog, and More raises the count so that
                // two are bought.
                RightClick(store.storeGrid.allIcons[0]);
                Press(shop, "BuySell/More");
                Press(shop, "BuySell/Confirm");
                // 1000 coins less two wares leaves 960, so each ware costs 20; the stock drops by
                // the two sold.
                Assert.Equal(960, Bag.Money);
                Assert.Equal(8, stock.productsOnSale[0].itemObj.Number);
                Assert.Equal(2, Bag.GetItemCount(1500000));

                RightClick(store.storeGrid.allIcons[0]);
                Press(shop, "BuySell/More");
                Press(shop, "BuySell/Cancel");
                // Cancel hides the dialog and leaves money and stock as they were.
                Assert.False(store.BuySellObj.activeSelf);
                Assert.Equal(960, Bag.Money);
                Assert.Equal(8, stock.productsOnSale[0].itemObj.Number);

                // The store's PlayerItemBarSlot components, inactive ones included, are indexed by
                // where item 2000001 sits on the bag's item bar, so their order has to match the
                // bar's.
                PlayerItemBarSlot slot = store.GetComponentsInChildren<PlayerItemBarSlot>(true)[System.Array.FindIndex(Bag.itemBar.itemBarItems, i => i != null && i.ItemDataId == 2000001)];
                slot.selectableBg.onClick.Invoke();
                RightClick(slot);
                Press(shop, "BuySell/Confirm");
                Assert.Equal(0, Bag.GetItemCount(2000001));
                // Selling the single item takes 960 to 965, so the store pays 5 for it.
                Assert.Equal(965, Bag.Money);
            }
        }

        // The bag opened (B) with a stack of five on the item bar, its slot clicked.
        static Transform BagWithFive(out PlayerItemBarSlot slot)
        {
            // The five are added with the console, B opens the bag page, and the matching slot is
            // selected, so that the F and the shift-click in the tests act on that stack.
            Frames(2);
            Assert.True(Cmd.Self.Execute("AddPackageItem 2000001 5"));
            Tap(Key.B);
            Transform page = Screen("InGameMenu").GetComponentInChildren<PackageUICtr>().transform;
            slot = page.GetComponentsInChildren<PlayerItemBarSlot>(true)[System.Array.FindIndex(Bag.itemBar.itemBarItems, i => i != null && i.ItemDataId == 2000001)];
            slot.selectableBg.onClick.Invoke();
            return page;
        }

        [Fact]
        public void InTheBagTwoOfAStackOfFiveAreThrownAway()
        {
            using (new StartedGame())
            {
                PlayerItemBarSlot slot;
                Transform page = BagWithFive(out slot);
                // F opens the throw-away window for the selected stack; from five, three Less
                // presses leave two to throw away, so three stay.
                Tap(Key.F);
                Press(page, "DeleteWindow/Less", 3);
                Press(page, "DeleteWindow/Confirm");
                Assert.Equal(3, Bag.GetItemCount(2000001));
                Assert.False(page.Find("DeleteWindow").gameObject.activeSelf);
            }
        }

        [Fact]
        public void InTheBagTwoOfAStackOfFiveAreSplitOffIntoAFreeSlot()
        {
            using (new StartedGame())
            {
                PlayerItemBarSlot slot;
                Transform page = BagWithFive(out slot);
                // Shift is held for one frame before the click, so the click on the selected slot
                // opens the split window instead.
                InputManager.SetKey(Key.LeftShift, true);
                Frames(1);
                slot.selectableBg.onClick.Invoke();
                InputManager.SetKey(Key.LeftShift, false);
                Press(page, "ItemSplit/Less", 2);
                Press(page, "ItemSplit/Confirm");
                Assert.Equal(5, Bag.GetItemCount(2000001));
                // The total stays at five, now held as two stacks of 2 and 3, compared in sorted
                // order.
                Assert.Equal(new[] { 2, 3 }, Bag.GetAllItems().Where(i => i != null && i.ItemDataId == 2000001).Select(i => i.Number).OrderBy(n => n));
            }
        }

        [Fact]
        public void TheAutomatasCountPickerTakesLessFuelAndMoreRunsThanItFirstShows()
        {
            using (new StartedGame())
            {
                Frames(2);
                Assert.True(Cmd.Self.Execute("AddPackageItem 2000001 12"));
                UnitObjInfo placed = Module<FarmModule>.Self.PutUnit(ItemObject.CreateItem(8000001), new CeilIndex(0, 0), Rotation.Up);
                int machineId = ((AutomataMachine)placed.unit).MachineId;
                Module<AutomataMgr>.Self.UseMachine(machineId, 1);
                Frames(2);
                Transform picker = Screen("AutomataMachine").Find("NumberSelect");
                // Fuel (the shortcut key): ten offered, one less; then two runs of the recipe
                // (Return), one offered.
                InputManager.SetMouse(Mouse.RightButton, true);
                Frames(1);
                InputManager.SetMouse(Mouse.RightButton, false);
                Frames(1);
                // Every picker press goes to the last child under NumberSelect.
                Press(picker.GetChild(picker.childCount - 1), "Less");
                Press(picker.GetChild(picker.childCount - 1), "Confirm");
                // Ten were offered and one less was picked, so the fuel left reads 9 when rounded
                // up.
                Assert.Equal(9, Mathf.CeilToInt(Module<AutomataMgr>.Self.GetMachine(machineId).lastFuel_F));
                Tap(Key.Return);
                Press(picker.GetChild(picker.childCount - 1), "More");
                Press(picker.GetChild(picker.childCount - 1), "Confirm");
                // Twelve 2000001, less nine for fuel, leave three, and the two runs confirmed
                // after More take that down to one.
                Assert.Equal(1, Bag.GetItemCount(2000001));
            }
        }

        [Fact]
        public void TheHomeIsNamedInItsPanelAndThenTheNewsstandsAdIsBought()
        {
            using (new StartedGame())
            {
                Frames(2);
                bool closed = false;
                // The flag is set only by the close message that the panel sends.
                MessageManager.Instance.Subscribe("HomeNameEditUIClose", o => closed = true);
                Assert.True(Cmd.Self.Execute("HomeNameSetting"));
                Frames(1);
                Transform panel = Screen("HomeNameEditPanel");
                panel.Find("Name").GetComponent<TMPro.TMP_InputField>().text = "Sunny Farm";
                Press(panel, "Confirm");
                Assert.Equal("Sunny Farm", Module<HomeModule>.Self.HomeName);
                Assert.True(closed);
                // The panel is destroyed on confirm, and Unity's equality then treats it as null.
                Assert.True(panel == null);

                // The newsstand in town (a scene object), its ad slot and the ad's yes.
                Module<TimeManager>.Self.SetDateTime(new GameDateTime(1, 2, 4), false, TimeManager.JumpingType.Test);
                // The money ends at zero, so the ad takes all 500 added here.
                Assert.True(Cmd.Self.Execute("AddMoney 500"));
                Actor player = Module<Player>.Self.actor;
                // The newsstand prefab is placed 1.5 units in front of the player so that F
                // reaches it.
                Object.Instantiate(UiStateTests.TestPrefab("World/Newsstand")).transform.position = player.gamePos + player.Forward * 1.5f;
                Frames(2);
                Tap(Key.F);
                // The ad is the paper's second slot; ten frames let the question box come up
                // before its Confirm is pressed.
                Press(UIStateComm.Instance.uiRoot.GetComponentInChildren<NewsstandUICtr>().transform, "Page/First/News1");
                Frames(10);
                Press(UIStateComm.Instance.transform, "ChoiceTips/Box/Confirm");
                Assert.Equal(8001, Module<NewsstandMgr>.Self.AdvertisementID);
                Assert.Equal(0, Bag.Money);
            }
        }

        [Fact]
        public void TheWorkshopsUpgradeRaisesItsLevelByOneUpToThree()
        {
            using (new StartedGame())
            {
                Frames(2);
                Assert.True(Cmd.Self.Execute("GoHome"));
                Frames(4);
                // The home's bench, a step ahead of the player, as the scene holds it.
                GameObject bench = new GameObject("Bench");
                bench.transform.position = new Vector3(0f, 0f, 1f);
                // The bench has a PlayerTargetMultiAction and a SynthesisMachineCtr, and the F
                // below opens the workshop screen from it.
                bench.AddComponent<PlayerTargetMultiAction>();
                bench.AddComponent<SynthesisMachineCtr>();
                Frames(2);
                Tap(Key.F);
                Transform screen = Screen("SythnesGameUI");
                Press(screen, "Upgrade");
                // One press takes the level to 1, and three more stop at 3 with the button turned
                // off, so 3 is the cap.
                Assert.Equal(1, Module<AutomataMgr>.Self.SynthesisLevel);
                Press(screen, "Upgrade", 3);
                Assert.Equal(3, Module<AutomataMgr>.Self.SynthesisLevel);
                Assert.False(screen.Find("Upgrade").GetComponent<Button>().interactable);
            }
        }

        [Fact]
        public void ExperiencePastALevelShowsTheLevelUpNoticeInPlay()
        {
            using (new StartedGame())
            {
                Frames(2);
                // 150 experience reaches level 2, and the notice shows over play without changing
                // the state.
                Assert.True(Cmd.Self.Execute("AddExp 150"));
                Frames(2);
                Assert.Equal(UIStateMgr.StateType.Play, UIStateMgr.Instance.currentState.type);
                Transform notice = UIStateComm.Instance.transform.Find("CenterInfo/Info");
                Assert.True(notice.gameObject.activeInHierarchy);
                Assert.Equal("Level up! Lv 2", notice.GetComponent<TMPro.TextMeshProUGUI>().text);
            }
        }
    }
}
