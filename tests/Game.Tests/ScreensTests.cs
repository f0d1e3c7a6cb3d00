using System.Reflection;
using Cyrivan;
using Cyrivan.CompoundSystem;
using Cyrivan.HomeNs;
using Cyrivan.ItemSystem;
using Cyrivan.MessageSystem;
using Cyrivan.ModuleNs;
using Cyrivan.ScenarioNs;
using Cyrivan.StoreNs;
using Cyrivan.UISystemNs;
using Cyrivan.UISystemNs.MainMenu;
using Cyrivan.UISystemNs.MainMenu.PackageUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // The trade, storage, bag, crafting, mail, newsstand and calendar screens, opened by their UI
    // states as the scene wires them and driven through their own buttons and cells.
    public class ScreensTests
    {
        // The first scene's UI root as far as these screens use it: the root the states put their
        // screens under, the main menu's preload pool and the event system.
        static GameObject UiRoot()
        {
            new GameObject("EventSystem").AddComponent<EventSystem>();
            GameObject root = new GameObject("UIRoot");
            root.AddComponent<RectTransform>();
            UIStateComm comm = root.AddComponent<UIStateComm>();
            comm.enabled = false;
            comm.uiRoot = root;
            comm.canvas = root.AddComponent<Canvas>();
            root.AddComponent<UIStatePreload>();
            return root;
        }

        static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                EngineLoop.Tick(0.02f);
            }
        }

        static void RightClick(Component cell)
        {
            cell.GetComponent<IPointerClickHandler>().OnPointerClick(new PointerEventData { button = PointerEventData.InputButton.Right });
        }

        static ItemBag Bag
        {
            get { return Module<Player>.Self.bag; }
        }

        static void PutInBag(int id, int count)
        {
            Bag.AddItem(ItemObject.CreateItem(id, count), false, AddItemMode.ForceBag);
        }

        static Store_Npc_UI OpenStore(int id)
        {
            NpcMarketState state = UiRoot().AddComponent<NpcMarketState>();
            state.objs = new object[] { id };
            state.Store();
            Frames(2);
            return state.store.GetComponent<Store_Npc_UI>();
        }

        // A chest as the home places it: its item, and its size as the item's system row.
        static StorageUnit Chest(int size)
        {
            StorageUnit chest = new StorageUnit();
            typeof(Unit).GetProperty("ItemId").SetValue(chest, 8000010);
            typeof(Unit).GetProperty("SystemId").SetValue(chest, size);
            chest.Init();
            return chest;
        }

        static StoreageUICtr OpenChest(StorageUnit chest)
        {
            StoreageState state = UiRoot().AddComponent<StoreageState>();
            state.objs = new object[] { chest, "Mine" };
            state.Storeage();
            Frames(2);
            return state.storeage.GetComponent<StoreageUICtr>();
        }

        static GameObject OpenMainMenu(MainMenuPage page)
        {
            ScenarioModule.Self.LoadScenario(Scenes.Main);
            EngineLoop.Tick(0.02f);
            InGameMenuState state = UiRoot().AddComponent<InGameMenuState>();
            state.objs = new object[] { page };
            state.InitMainUI();
            state.Show(true);
            Frames(2);
            return state.inGameUI;
        }

        [Fact]
        public void TheNpcStoreSellsAWareForMoneyIntoTheBagAndCountsItsStockDown()
        {
            using (new StartedGame())
            {
                Bag.ChangeMoney(1000);
                Store_Npc_UI store = OpenStore(1);
                RightClick(store.storeGrid.allIcons[0]);
                Store_Npc_BuySell deal = store.BuySellObj.GetComponent<Store_Npc_BuySell>();
                Assert.True(store.BuySellObj.activeSelf);
                deal.ChangeCount(1);
                deal.Confirm();
                EngineLoop.Tick(0.02f);

                Assert.Equal(960, Bag.Money);
                Assert.Equal(2, Bag.GetItemCount(1500000));
                Assert.Equal(8, Module<StoreManagerV40>.Self.CurStore.productsOnSale[0].itemObj.Number);
                Assert.Equal("8", store.storeGrid.allIcons[0].num.text);
                Assert.Equal(540, Module<StoreManagerV40>.Self.CurStore.ownMoney);
            }
        }

        [Fact]
        public void TheStorageChestTakesABagStackAndGivesItBackOnRightClicks()
        {
            using (new StartedGame())
            {
                PutInBag(2000001, 5);
                StorageUnit chest = Chest(16);
                StoreageUICtr screen = OpenChest(chest);
                Assert.Equal("Wooden chest   <color=#FFE17E>Mine</color>", screen.transform.Find("Title").GetComponent<TMPro.TextMeshProUGUI>().text);

                RightClick(screen.packageGrid.allIcons[0]);
                Assert.Equal(0, Bag.GetItemCount(2000001));
                Assert.Equal(5, chest.Storeage.GetItemCount(2000001));
                Assert.Equal("5", screen.storeageGrid.allIcons[0].num.text);

                RightClick(screen.storeageGrid.allIcons[0]);
                Assert.Equal(5, Bag.GetItemCount(2000001));
                Assert.Equal(0, chest.Storeage.GetItemCount(2000001));
            }
        }

        [Fact]
        public void TheBagPageOfTheMainMenuPutsOnBootsWithARightClick()
        {
            using (new StartedGame())
            {
                PutInBag(1100003, 1);
                GameObject menu = OpenMainMenu(MainMenuPage.Package);
                PackageUICtr page = menu.GetComponentInChildren<PackageUICtr>();
                Assert.Equal("1", page.packageGrid.allIcons[0].num.text);

                RightClick(page.packageGrid.allIcons[0]);
                Assert.Equal(0, Bag.GetItemCount(1100003));
                Assert.Equal(1100003, Bag.EquipSlot.GetItemObect(ActorEquip.EEquipSlot.Foot).ItemDataId);
                Assert.False(page.packageGrid.allIcons[0].clickIcon.gameObject.activeSelf);
            }
        }

        [Fact]
        public void TheCraftingPageMakesALearnedRecipeFromTheBagsMaterials()
        {
            using (new StartedGame())
            {
                PutInBag(2000001, 5);
                PutInBag(1500000, 2);
                Module<CompoundManager>.Self.UnLockBook(4000001, false);
                // The workbench the player stands at offers its level to the page.
                MessageManager.Instance.Dispatch("CanSynthesis", new object[] { SynthesisLevelEnum.High }, DispatchType.MANUAL, 2f);
                GameObject menu = OpenMainMenu(MainMenuPage.Synthesis);
                SynthesisUICtr page = menu.GetComponentInChildren<SynthesisUICtr>();
                Assert.Equal(1, page.transform.Find("Learned/Content").childCount);
                Assert.True(page.transform.Find("Create").GetComponent<Button>().interactable);

                page.Create();
                Assert.Equal(1, Bag.GetItemCount(1004001));
                Assert.Equal(3, Bag.GetItemCount(2000001));
                Assert.Equal(1, Bag.GetItemCount(1500000));
            }
        }
    }
}
