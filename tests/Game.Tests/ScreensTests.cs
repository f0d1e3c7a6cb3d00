/*
 * Opens the trade, storage, bag, crafting, mail, newsstand and calendar screens without the
 * scene's UI flow. StateObject gives each screen a fresh object under the start, making a UI root
 * when none exists. The test adds the UI state component, calls the method the scene would call,
 * runs two frames, and then drives the screen through its buttons, cells and messages. The town
 * kiosks are loaded instead as test prefabs by UseKiosk and opened with the interact key. Screen,
 * Text and Click read and press by path; RightClick and the drag handlers stand in for the
 * pointer; PutInBag and Bag handle the player's items and money.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyrivan;
using Cyrivan.ActorNs;
using Cyrivan.CompoundSystem;
using Cyrivan.FavorSystemNs;
using Cyrivan.HomeNs;
using Cyrivan.ItemSystem;
using Cyrivan.MailNs;
using Cyrivan.MessageSystem;
using Cyrivan.ModuleNs;
using Cyrivan.Newsstand;
using Cyrivan.NotebookSystem;
using Cyrivan.ScenarioNs;
using Cyrivan.StoreNs;
using Cyrivan.UISystemNs;
using Cyrivan.UISystemNs.Grid;
using Cyrivan.UISystemNs.MainMenu;
using Cyrivan.UISystemNs.MainMenu.PackageUI;
using Fenbemex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // The trade, storage, bag, crafting, mail, newsstand and calendar screens, opened by their UI
    // states' methods as the scene wires them to the states' push (and the main menu's show to its
    // enter), then driven through their own buttons and cells.
    public class ScreensTests
    {
        // Where a state of the first scene's UI root lives. The root is the start's once the UI
        // state machine runs from it; else one is made under the start object, as far as these
        // screens use it: the parent of the screens (with its canvas), the event system, and the
        // main menu's preload pool.
        static GameObject StateObject(StartedGame game)
        {
            // One frame runs first, so a root that the started game builds is in place before the
            // check.
            EngineLoop.Tick(0.02f);
            if (UIStateComm.Instance == null)
            {
                GameObject root = new GameObject("UIRoot");
                root.transform.SetParent(game.start.transform, false);
                root.AddComponent<RectTransform>();
                root.AddComponent<EventSystem>();
                UIStateComm comm = root.AddComponent<UIStateComm>();
                // The component is disabled, so its Update never runs on this partial root, and
                // the fields the screens read are set by hand.
                comm.enabled = false;
                comm.uiRoot = root;
                comm.canvas = root.AddComponent<Canvas>();
            }
            if (UIStatePreload.Instance == null)
            {
                // The preload pool is added to whichever root is current, and only when none
                // exists yet.
                UIStateComm.Instance.gameObject.AddComponent<UIStatePreload>();
            }
            // Every call makes a new object, so each screen opened in a test gets its own state.
            GameObject state = new GameObject("State");
            state.transform.SetParent(game.start.transform, false);
            return state;
        }

        static T Screen<T>() where T : Component
        {
            // Inactive objects are skipped, so a screen that has closed gives null.
            return UIStateComm.Instance.uiRoot.GetComponentInChildren<T>();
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

        static Store_Npc_UI OpenStore(StartedGame game, int id)
        {
            // The store id goes in through objs, as a push would carry it, and Store() builds the
            // screen.
            NpcMarketState state = StateObject(game).AddComponent<NpcMarketState>();
            state.objs = new object[] { id };
            state.Store();
            Frames(2);
            // Two frames have run, so the store's grids are filled when the controller is
            // returned.
            return state.store.GetComponent<Store_Npc_UI>();
        }

        // A chest as the home places it: its item, and its size as the item's system row.
        static StorageUnit Chest(int size)
        {
            StorageUnit chest = new StorageUnit();
            // ItemId and SystemId are set by reflection through the Unit base type before Init
            // runs; the size argument is passed as SystemId, so Init builds the storage from that
            // row.
            typeof(Unit).GetProperty("ItemId").SetValue(chest, 8000010);
            typeof(Unit).GetProperty("SystemId").SetValue(chest, size);
            chest.Init();
            return chest;
        }

        static StoreageUICtr OpenChest(StartedGame game, StorageUnit chest)
        {
            StoreageState state = StateObject(game).AddComponent<StoreageState>();
            // The second object is the owner label, which the title shows after the chest's name.
            state.objs = new object[] { chest, "Mine" };
            state.Storeage();
            Frames(2);
            return state.storeage.GetComponent<StoreageUICtr>();
        }

        static GameObject OpenMainMenu(StartedGame game, MainMenuPage page)
        {
            // The main scenario is loaded and given a frame before the menu state is built.
            ScenarioModule.Self.LoadScenario(Scenes.Main);
            EngineLoop.Tick(0.02f);
            InGameMenuState state = StateObject(game).AddComponent<InGameMenuState>();
            state.objs = new object[] { page };
            // InitMainUI builds the menu, and Show(true) enters it on the page passed through
            // objs.
            state.InitMainUI();
            state.Show(true);
            Frames(2);
            return state.inGameUI;
        }

        // A town object as the scene holds it (a test prefab), before the player; then the
        // interact key.
        static GameObject UseKiosk(string path)
        {
            string dataPath = Application.dataPath;
            // dataPath points at the test folder only for the load, so Resources can find the test
            // prefab; finally restores it even if the load throws.
            Application.dataPath = System.IO.Path.Combine(dataPath, "tests", "Game.Tests");
            GameObject kiosk;
            try
            {
                kiosk = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(path));
            }
            finally
            {
                Application.dataPath = dataPath;
            }
            Actor player = Module<Player>.Self.actor;
            kiosk.transform.position = player.gamePos + player.Forward * 1.5f;
            Frames(2);
            // F is held for one frame and released as the interact press, and the two frames after
            // it let the screen open.
            InControl.InputManager.SetKey(InControl.Key.F, true);
            Frames(1);
            InControl.InputManager.SetKey(InControl.Key.F, false);
            Frames(2);
            return kiosk;
        }

        [Fact]
        public void TheNpcStoreSellsAWareForMoneyIntoTheBagAndCountsItsStockDown()
        {
            using (StartedGame game = new StartedGame())
            {
                Bag.ChangeMoney(1000);
                PutInBag(2000001, 1);
                Store_Npc_UI store = OpenStore(game, 1);
                // The ware chosen, then the confirm button of a gamepad.
                store.storeGrid.allIcons[0].SelectBg();
                MessageManager.Instance.Dispatch("UIOtherPackageEquip");
                Store_Npc_BuySell deal = store.BuySellObj.GetComponent<Store_Npc_BuySell>();
                Assert.True(store.BuySellObj.activeSelf);
                // ChangeCount(1) raises the count by one, so two wares are bought.
                deal.ChangeCount(1);
                deal.Confirm();
                EngineLoop.Tick(0.02f);

                // 1000 less two wares at 20 leaves 960; the stock and its icon read 8, and the
                // store's own money reads 540.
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
            using (StartedGame game = new StartedGame())
            {
                PutInBag(2000001, 5);
                StorageUnit chest = Chest(16);
                StoreageUICtr screen = OpenChest(game, chest);
                // The title is the chest's name, three spaces, and then the owner label inside a
                // color tag.
                Assert.Equal("Wooden chest   <color=#FFE17E>Mine</color>", screen.transform.Find("Title").GetComponent<TMPro.TextMeshProUGUI>().text);

                // A right click on a bag cell moves the whole stack of five into the chest, and
                // the chest's cell shows the count.
                RightClick(screen.packageGrid.allIcons[0]);
                Assert.Equal(0, Bag.GetItemCount(2000001));
                Assert.Equal(5, chest.Storeage.GetItemCount(2000001));
                Assert.Equal("5", screen.storeageGrid.allIcons[0].num.text);

                // A right click on the chest's cell moves the whole stack back.
                RightClick(screen.storeageGrid.allIcons[0]);
                Assert.Equal(5, Bag.GetItemCount(2000001));
                Assert.Equal(0, chest.Storeage.GetItemCount(2000001));
            }
        }

        [Fact]
        public void TheBagPageOfTheMainMenuPutsOnBootsWithARightClick()
        {
            using (StartedGame game = new StartedGame())
            {
                PutInBag(1100003, 1);
                GameObject menu = OpenMainMenu(game, MainMenuPage.Package);
                PackageUICtr page = menu.GetComponentInChildren<PackageUICtr>();
                Assert.Equal("1", page.packageGrid.allIcons[0].num.text);

                // Right-clicking the boots equips them in the foot slot, empties their bag stack
                // and hides the cell's click mark.
                RightClick(page.packageGrid.allIcons[0]);
                Assert.Equal(0, Bag.GetItemCount(1100003));
                Assert.Equal(1100003, Bag.EquipSlot.GetItemObect(ActorEquip.EEquipSlot.Foot).ItemDataId);
                Assert.False(page.packageGrid.allIcons[0].clickIcon.gameObject.activeSelf);
            }
        }

        [Fact]
        public void TheCraftingPageMakesALearnedRecipeFromTheBagsMaterials()
        {
            using (StartedGame game = new StartedGame())
            {
                PutInBag(2000001, 5);
                PutInBag(1500000, 2);
                Module<CompoundManager>.Self.UnLockBook(4000001, false);
                // The workbench the player stands at offers its level to the page.
                MessageManager.Instance.Dispatch("CanSynthesis", new object[] { SynthesisLevelEnum.High }, DispatchType.MANUAL, 2f);
                GameObject menu = OpenMainMenu(game, MainMenuPage.Synthesis);
                SynthesisUICtr page = menu.GetComponentInChildren<SynthesisUICtr>();
                // One learned recipe is listed and its make button is on.
                Assert.Equal(1, page.transform.Find("Learned/Content").childCount);
                Assert.True(page.transform.Find("Create").GetComponent<Button>().interactable);

                page.Create();
                // Making once uses two 2000001 (5 to 3) and one 1500000 (2 to 1) and gives one
                // 1004001.
                Assert.Equal(1, Bag.GetItemCount(1004001));
                Assert.Equal(3, Bag.GetItemCount(2000001));
                Assert.Equal(1, Bag.GetItemCount(1500000));
            }
        }

        [Fact]
        public void TheMailboxListsItsLettersAndReadingOneTeachesItsBlueprintAndMarksItRead()
        {
            using (StartedGame game = new StartedGame())
            {
                MailManager mailbox = Module<MailManager>.Self;
                // Mail 1 goes in first and the blueprint letter second, which is why the letter
                // under test is the strip's second child.
                mailbox.SendToMailBox(MailFactory.Create(1));
                MailLearnBlueprint blueprint = (MailLearnBlueprint)MailFactory.Create(7);
                blueprint.CreationId = 100;
                mailbox.SendToMailBox(blueprint);
                MailState state = StateObject(game).AddComponent<MailState>();
                state.MailUI();
                Frames(2);
                MailUICtr screen = Screen<MailUICtr>();
                Transform strip = screen.transform.Find("Overview/Scroll/Viewport/Content");
                Assert.Equal(2, strip.childCount);
                GridMail letter = strip.GetChild(1).GetComponent<GridMail>();
                Assert.Equal("A letter", letter.num.text);

                // Clicking the letter replaces the overview with its text page, and reading the
                // letter is enough to learn blueprint 100.
                letter.selectableBg.onClick.Invoke();
                Assert.False(screen.transform.Find("Overview").gameObject.activeSelf);
                Assert.Equal("Hello from the village.", Text(screen, "TextPage/Text"));
                Assert.True(Module<NotebookManager>.Self.HasLearnedBlueprint(100));
                screen.transform.Find("TextPage/Confirm").GetComponent<Button>().onClick.Invoke();
                Assert.True(screen.transform.Find("Overview").gameObject.activeSelf);
                // Confirm returns to the overview, but the letter is not yet marked Empty.
                Assert.False(blueprint.Empty);

                state.Exit();
                EngineLoop.Tick(0.02f);
                // The blueprint letter is marked Empty only once the state exits and a frame runs;
                // the first letter in the list stays as it was.
                Assert.True(blueprint.Empty);
                Assert.False(mailbox.MailList[0].Empty);
            }
        }

        [Fact]
        public void TheNewsstandShowsTheMonthsPaperAndOpensAnArticle()
        {
            using (StartedGame game = new StartedGame())
            {
                // Year 1, month 2, day 4: the page is headed "February", its first slot is an
                // article and the other two are ad slots.
                Module<TimeManager>.Self.SetDateTime(new GameDateTime(1, 2, 4), false, TimeManager.JumpingType.Test);
                NewsstandState state = StateObject(game).AddComponent<NewsstandState>();
                state.NewsstandUI();
                Frames(2);
                NewsstandUICtr screen = Screen<NewsstandUICtr>();
                Assert.Equal("February", Text(screen, "Page/First/Month"));
                Assert.Equal("New bus line", Text(screen, "Page/First/News0/Title"));
                Assert.Equal("Ad space", Text(screen, "Page/First/News1/Title"));
                Assert.Equal("Ad space", Text(screen, "Page/First/News2/Title"));

                // Clicking the article opens Info with its body, and Close hides it again.
                Click(screen, "Page/First/News0");
                Assert.True(screen.transform.Find("Info").gameObject.activeSelf);
                Assert.Equal("The bus now stops at the farm.", Text(screen, "Info/Body"));
                Click(screen, "Info/Close");
                Assert.False(screen.transform.Find("Info").gameObject.activeSelf);
            }
        }

        [Fact]
        public void AGiftLettersItemsShownAtTheMailboxGoToTheBagOnceAndStayTakenInTheSave()
        {
            using (new StartedGame())
            {
                Frames(2);
                Assert.True(Commonder.Cmd.Self.Execute("AddMailByID 4"));
                UseKiosk("World/Mailbox");
                // The same steps run twice, the second time after a save and load, and both passes
                // require exactly one 1004001 and two 1500000, so the gift is handed over only
                // once.
                for (int open = 0; open < 2; open++)
                {
                    MailUICtr screen = Screen<MailUICtr>();
                    // Read once, the letter is under the read tab.
                    screen.transform.Find(open == 0 ? "Overview/Tabs/New" : "Overview/Tabs/Read").GetComponent<Button>().onClick.Invoke();
                    screen.transform.Find("Overview/Scroll/Viewport/Content").GetChild(0).GetComponent<GridMail>().selectableBg.onClick.Invoke();
                    Assert.Equal("Hello from the village.", Text(screen, "GiftPage/Text"));
                    // The gift's item is previewed as an instantiated model under the preview's
                    // Stand.
                    Assert.Equal("Axe(Clone)", UnityEngine.Object.FindObjectsOfType<MailItemPreviewShow>()[0].transform.Find("Stand").GetChild(0).name);
                    screen.transform.Find("GiftPage/Confirm").GetComponent<Button>().onClick.Invoke();
                    Assert.Equal(1, Bag.GetItemCount(1004001));
                    Assert.Equal(2, Bag.GetItemCount(1500000));
                    // EscState closes the mail screen, after which Screen no longer finds it.
                    MessageManager.Instance.Dispatch("EscState");
                    Frames(2);
                    Assert.Null(Screen<MailUICtr>());

                    // A save and load come before the mailbox is used again, so the second pass
                    // reads the letter from the loaded save.
                    Singleton<Cyrivan.ArchiveNs.Archive>.Instance.SaveCurPlayer();
                    Assert.True(Singleton<Cyrivan.ArchiveNs.Archive>.Instance.LoadCurPlayer());
                    Frames(2);
                    UseKiosk("World/Mailbox");
                }
            }
        }

        [Fact]
        public void TheCalendarPageMarksTodayAndShowsTheMonthsFestivalAndAFriendsBirthday()
        {
            using (StartedGame game = new StartedGame())
            {
                // Day 4 of month 1; the day cells count from zero, so today is marked on Day3.
                Module<TimeManager>.Self.SetDateTime(new GameDateTime(1, 1, 4), false, TimeManager.JumpingType.Test);
                Module<FavorManager>.Self.GainFavorValue(4000001, 200, false);
                CalendarUICtr page = OpenMainMenu(game, MainMenuPage.Calendar).GetComponentInChildren<CalendarUICtr>();
                Transform days = page.transform.Find("Days");
                Assert.True(days.Find("Day3/Today").gameObject.activeSelf);
                Assert.Equal("Year 1, month 1, day 4  Spring", Text(page, "Date"));
                // Day14, the fifteenth, shows an event in month 1, and Day13 shows none.
                Assert.True(days.Find("Day14/Event0").gameObject.activeSelf);
                Assert.False(days.Find("Day13/Event0").gameObject.activeSelf);

                // Two months on, in month 3, today's mark is gone and Day14 shows a second event.
                page.NextMonth(true);
                page.NextMonth(true);
                Assert.False(days.Find("Day3/Today").gameObject.activeSelf);
                Assert.True(days.Find("Day14/Event1").gameObject.activeSelf);
                // Clicking the day's background shows that day's date and lists its entries, a
                // birthday line among them.
                days.Find("Day14/Bg").GetComponent<Button>().onClick.Invoke();
                Assert.Equal("Year 1, month 3, day 15  Autumn", Text(page, "Date"));
                Assert.Contains("Emily's birthday", page.transform.Find("Info").GetComponentsInChildren<GridCalendarInfo>().Select(i => i.text.text));
            }
        }

        [Fact]
        public void AStoreRefusesATradeTheBagCannotPayForAndAWareSoldOut()
        {
            using (StartedGame game = new StartedGame())
            {
                // With 10 coins not even one ware at 20 can be paid for; confirm closes the dialog
                // and changes nothing.
                Bag.ChangeMoney(10);
                Store_Npc_UI store = OpenStore(game, 1);
                Store_Npc_BuySell deal = store.BuySellObj.GetComponent<Store_Npc_BuySell>();
                RightClick(store.storeGrid.allIcons[0]);
                deal.ChangeCount(1);
                deal.Confirm();
                Assert.False(store.BuySellObj.activeSelf);
                Assert.Equal(10, Bag.Money);
                Assert.Equal(0, Bag.GetItemCount(1500000));
                // Confirming the second ware gives no item either.
                RightClick(store.storeGrid.allIcons[1]);
                deal.Confirm();
                Assert.Equal(0, Bag.GetItemCount(2000001));

                Bag.ChangeMoney(1000);
                RightClick(store.storeGrid.allIcons[0]);
                // Asking for 100 with 1010 coins ends with 10 bought for 200, leaving 810.
                deal.ChangeCount(100);
                deal.Confirm();
                Assert.Equal(10, Bag.GetItemCount(1500000));
                Assert.Equal(810, Bag.Money);
                // With that ware gone, a right click no longer opens the dialog.
                RightClick(store.storeGrid.allIcons[0]);
                Assert.False(store.BuySellObj.activeSelf);
                Assert.Equal(10, Bag.GetItemCount(1500000));
            }
        }

        [Fact]
        public void ABagItemDraggedOnTheChestScreensSecondBagPageStaysOnThatPage()
        {
            using (StartedGame game = new StartedGame())
            {
                StoreageUICtr screen = OpenChest(game, Chest(16));
                Bag.SetItem(0, 10, ItemObject.CreateItem(2000001, 5));
                // Bag slot 10 is the first cell of the bag's second page, and dispatching
                // UIBasePage with 1 turns to that page.
                MessageManager.Instance.Dispatch("UIBasePage", new object[] { 1 });
                GridIcon from = screen.packageGrid.allIcons[0];
                from.OnBeginDrag(new PointerEventData());
                // Where the drag ends decides the drop, so DragItem is moved onto the page's
                // second cell before the drag ends.
                screen.transform.Find("DragItem").position = screen.packageGrid.allIcons[1].transform.position;
                from.OnEndDrag(new PointerEventData());
                // The stack lands in slot 11, not slot 1: with ten cells to a page, cell 1 of page
                // 1 is 1 × 10 + 1.
                Assert.Null(Bag.GetItem(0, 1));
                Assert.Equal(5, Bag.GetItem(0, 11).Number);
            }
        }

        [Fact]
        public void AFullChestOrAFullBagKeepsTheStackThatDoesNotFit()
        {
            using (StartedGame game = new StartedGame())
            {
                PutInBag(2000001, 5);
                // A one-slot chest that already holds one 1500000 has no room left.
                StorageUnit chest = Chest(1);
                chest.Storeage.AddItemObject(ItemObject.CreateItem(1500000, 1));
                StoreageUICtr screen = OpenChest(game, chest);
                RightClick(screen.packageGrid.allIcons[0]);
                Assert.Equal(5, Bag.GetItemCount(2000001));
                Assert.Equal(0, chest.Storeage.GetItemCount(2000001));

                // Single items are added until no bag slot is free; the bound of 200 ends the loop
                // even if the free slots never run out.
                for (int i = 0; i < 200 && Bag.GetFreeSlotCount() > 0; i++)
                {
                    Bag.AddItem(ItemObject.CreateItem(1100003, 1), false);
                }
                Assert.Equal(0, Bag.GetFreeSlotCount());
                // With no free bag slot, the chest's item stays in the chest.
                RightClick(screen.storeageGrid.allIcons[0]);
                Assert.Equal(1, chest.Storeage.GetItemCount(1500000));
                Assert.Equal(0, Bag.GetItemCount(1500000));
            }
        }

        [Fact]
        public void TheCraftingPageKeepsItsMakeButtonOffWithoutEnoughMaterialsOrAWorkbench()
        {
            using (StartedGame game = new StartedGame())
            {
                PutInBag(2000001, 1);
                PutInBag(1500000, 1);
                Module<CompoundManager>.Self.UnLockBook(4000001, false);
                MessageManager.Instance.Dispatch("CanSynthesis", new object[] { SynthesisLevelEnum.High }, DispatchType.MANUAL, 2f);
                GameObject menu = OpenMainMenu(game, MainMenuPage.Synthesis);
                Button make = menu.GetComponentInChildren<SynthesisUICtr>().transform.Find("Create").GetComponent<Button>();
                // One of each is less than the recipe consumed in the making test, so the button
                // is off and shows string 100402.
                Assert.False(make.interactable);
                Assert.Equal(TextMgr.GetStr(100402), make.GetComponentInChildren<Text>().text);

                PutInBag(2000001, 1);
                MainMenuUICtr pages = menu.GetComponent<MainMenuUICtr>();
                // Switching to the bag page and back shows the crafting page again after the extra
                // material has been added.
                pages.ShowPage(MainMenuPage.Package, false);
                pages.ShowPage(MainMenuPage.Synthesis, false);
                Assert.False(make.interactable);
                // The button stays off, now showing string 100403.
                Assert.Equal(TextMgr.GetStr(100403), make.GetComponentInChildren<Text>().text);
            }
        }

        [Fact]
        public void TheBagPageKeepsGearMadeForTheOtherBodyOrAHigherLevel()
        {
            using (StartedGame game = new StartedGame())
            {
                PutInBag(1100002, 1);
                PutInBag(1100001, 1);
                PackageUICtr page = OpenMainMenu(game, MainMenuPage.Package).GetComponentInChildren<PackageUICtr>();
                // The player is male and below level 5 before the right clicks; both items must
                // stay in the bag, with the body and head slots empty.
                Assert.Equal(Gender.Male, Module<Player>.Self.GetGender());
                Assert.True(Module<Player>.Self.ActorLevel < 5);
                RightClick(page.packageGrid.allIcons[0]);
                RightClick(page.packageGrid.allIcons[1]);
                Assert.Equal(1, Bag.GetItemCount(1100002));
                Assert.Equal(1, Bag.GetItemCount(1100001));
                Assert.Null(Bag.EquipSlot.GetItemObect(ActorEquip.EEquipSlot.Body));
                Assert.Null(Bag.EquipSlot.GetItemObect(ActorEquip.EEquipSlot.Head));
            }
        }

        [Fact]
        public void TheTownsNewsstandAsksForTheAdOnceTheHomeIsNamedAndSellsItForItsGoldAndEscClosesIt()
        {
            using (new StartedGame())
            {
                Module<TimeManager>.Self.SetDateTime(new GameDateTime(1, 2, 4), false, TimeManager.JumpingType.Test);
                Frames(2);
                UseKiosk("World/Newsstand");
                Assert.Equal(UIStateMgr.StateType.Newsstand, UIStateMgr.Instance.currentState.type);
                // While the newsstand is open, the time scale is zero.
                Assert.Equal(0f, Time.timeScale);
                NewsstandUICtr screen = Screen<NewsstandUICtr>();
                GameObject box = UIStateComm.Instance.transform.Find("ChoiceTips/Box").gameObject;
                Button yes = box.transform.Find("Confirm").GetComponent<Button>();
                // The paper's second slot is the ad's.
                Click(screen, "Page/First/News1");
                Frames(10);
                // Without a home name, the ad slot raises no question.
                Assert.False(box.activeSelf);

                Module<HomeModule>.Self.HomeName = "Sunny Farm";
                Bag.ChangeMoney(100);
                Click(screen, "Page/First/News1");
                Frames(10);
                Assert.True(box.activeSelf);
                yes.onClick.Invoke();
                Assert.False(box.activeSelf);
                // Once the home is named the question comes up, but with 100 coins yes leaves the
                // ad unbought and the money unchanged.
                Assert.Equal(0, Module<NewsstandMgr>.Self.AdvertisementID);
                Assert.Equal(100, Bag.Money);

                Bag.ChangeMoney(400);
                Click(screen, "Page/First/News1");
                Frames(10);
                yes.onClick.Invoke();
                // At 500 coins, yes buys ad 8001 and takes all of the money.
                Assert.Equal(8001, Module<NewsstandMgr>.Self.AdvertisementID);
                Assert.Equal(0, Bag.Money);
                // Once the ad is bought the slot tells so in a banner.
                Click(screen, "Page/First/News1");
                // The banner is found by its clone's name, and its text is compared with string
                // 101002.
                Assert.Equal(TextMgr.GetStr(101002), GameObject.Find("Tips(Clone)").transform.Find("Tips").GetComponent<TMPro.TextMeshProUGUI>().text);

                // Esc pressed for one frame returns the game to play, and the newsstand screen is
                // gone.
                InControl.InputManager.SetKey(InControl.Key.Escape, true);
                Frames(1);
                InControl.InputManager.SetKey(InControl.Key.Escape, false);
                Frames(2);
                Assert.Equal(UIStateMgr.StateType.Play, UIStateMgr.Instance.currentState.type);
                Assert.Null(Screen<NewsstandUICtr>());
            }
        }

        static void Click(Component screen, string path)
        {
            // No frame runs after the press, so callers that need its effects run frames
            // themselves.
            screen.transform.Find(path).GetComponent<Button>().onClick.Invoke();
        }

        static string Text(Component screen, string path)
        {
            return screen.transform.Find(path).GetComponent<TMPro.TextMeshProUGUI>().text;
        }
    }
}
