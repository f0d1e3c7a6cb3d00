/*
 * Exercises the farm, its machines and related data tables by calling the modules directly instead
 * of through input. Units are placed with FarmModule.PutUnit, time moves by jumping the game clock
 * and then running one zero-length tick, and saving and loading go through the Archive singleton.
 * Each test runs inside its own StartedGame, disposed at the end, so placed units and clock
 * changes do not carry over between tests. The later tests read rows of the seed, food, store,
 * item box, farm machine and placed-piece data through their managers.
 */
using System.Collections.Generic;
using Cyrivan;
using Cyrivan.ArchiveNs;
using Cyrivan.FarmNs;
using Cyrivan.HomeNs;
using Cyrivan.HomeViewerNs;
using Cyrivan.ItemBoxNs;
using Cyrivan.ItemSystem;
using Cyrivan.ModuleNs;
using Cyrivan.StoreNs;
using Fenbemex;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class HomeTests
    {
        /// <summary>
        /// Creates a fresh item and places it facing up at the cell; PutUnit's result can be null,
        /// as when the cell is already taken.
        /// </summary>
        static UnitObjInfo Put(int itemId, int x, int y)
        {
            return Module<FarmModule>.Self.PutUnit(ItemObject.CreateItem(itemId), new CeilIndex(x, y), Rotation.Up);
        }

        /// <summary>
        /// Jumps the clock forward rather than ticking through the minutes, then runs one
        /// zero-length tick so the modules react before the next assert.
        /// </summary>
        static void PassMinutes(int minutes)
        {
            GameDateTime now = TimeManager.Self.DateTime;
            TimeManager.Self.SetDateTime(now.AddMinutes(minutes), false, TimeManager.JumpingType.Test);
            EngineLoop.Tick(0f);
        }

        [Fact]
        public void AnAutomataPlacedInTheFarmWorksOffItsFuelAndHandsOverWhatItMade()
        {
            using (new StartedGame())
            {
                AutomataMachine unit = (AutomataMachine)Put(8000001, 0, 0).unit;
                AutomataMgr mgr = Module<AutomataMgr>.Self;
                Assert.Equal(1, unit.PlugType);
                // The first two are accepted and the next add is refused while they are queued.
                Assert.True(mgr.AddItemToMachine(unit.MachineId, 1500000, 2, 30f));
                Assert.False(mgr.AddItemToMachine(unit.MachineId, 1500000, 1, 30f));

                // An hour without fuel makes nothing, so there is nothing to fetch.
                PassMinutes(60);
                Assert.Empty(mgr.FetchItems(unit.MachineId));

                // Adding 50 fuel reads back as 10 in lastFuel_F.
                mgr.AddFuelToMachine(unit.MachineId, 50);
                AutomataMachineData machine = mgr.GetMachine(unit.MachineId);
                Assert.Equal(10f, machine.lastFuel_F);
                // Thirty fueled minutes give one result and mark the machine finished.
                PassMinutes(30);
                Assert.Equal(1, mgr.GetAutomataItem(unit.MachineId, 1500000).GetResult());
                Assert.True(mgr.IsFinsh(machine));
                PassMinutes(30);

                // After thirty more both are handed over as one entry of two, the machine's list
                // is emptied, and the fuel has fallen from 10 to 8.
                List<IdCount> got = mgr.FetchItems(unit.MachineId);
                Assert.Equal(1500000, got[0].id);
                Assert.Equal(2, got[0].count);
                Assert.Empty(machine.items);
                Assert.Equal(8f, machine.lastFuel_F);
            }
        }

        [Fact]
        public void APluginTheMachineNamesSpeedsItUp()
        {
            using (new StartedGame())
            {
                AutomataMachine unit = (AutomataMachine)Put(8000001, 0, 0).unit;
                AutomataMachineData machine = Module<AutomataMgr>.Self.GetMachine(unit.MachineId);
                // Turning on plugin 1 leaves the speed at 1; only plugin 2 raises it to 1.1
                // (compared to three decimal places), and turning it off again restores 1.
                Module<HomePluginMgr>.Self.SetPluginActive(1, true);
                Assert.Equal(1f, machine.GetSpeedBuffer());
                Module<HomePluginMgr>.Self.SetPluginActive(2, true);
                Assert.Equal(1.1f, machine.GetSpeedBuffer(), 3);
                Module<HomePluginMgr>.Self.SetPluginActive(2, false);
                Assert.Equal(1f, machine.GetSpeedBuffer());
            }
        }

        [Fact]
        public void ThePowerUnitsOnTheFarmFormOneGrid()
        {
            using (new StartedGame())
            {
                FarmModule farm = Module<FarmModule>.Self;
                // Three units are placed along row 0 at x 0, 2 and 5, and the cast shows they are
                // power consumers; an automata goes between them at x 1.
                IPowerConsumer a = (IPowerConsumer)Put(8000005, 0, 0).unit;
                IPowerConsumer b = (IPowerConsumer)Put(8000005, 2, 0).unit;
                IPowerConsumer c = (IPowerConsumer)Put(8000005, 5, 0).unit;
                Put(8000001, 1, 0);
                // Cell (5, 0) already holds c, so this placement returns null.
                Assert.Null(Put(8000001, 5, 0));

                // A grid automata draws one load, one burning fuel none; no provider gives no time.
                Assert.Equal(3, farm.GetPowerGridLoadCount(farm.GetPowerGridHandleByConsumer(a)));
                Assert.Equal(3, farm.GetPowerGridLoadCount(farm.GetPowerGridHandleByConsumer(c)));
                // No total load and no surplus time are reported for the grid.
                Assert.Equal(0, farm.GetPowerGridTotalLoadCount(farm.GetPowerGridHandleByConsumer(a)));
                Assert.Equal(0f, farm.GetPowerGridSurplusTime(farm.GetPowerGridHandleByConsumer(a)));

                List<UnitObjInfo> removed = new List<UnitObjInfo>();
                // Each removed unit is recorded through the farm's removal event.
                farm.UnitRemoveEvent += removed.Add;
                // Removing b fires the event once and drops its machine from the manager; the
                // grid's load goes from 3 to 2 while c's machine stays.
                farm.RemoveUnit(farm.GetUnitInfo(new CeilIndex(2, 0)));
                Assert.Single(removed);
                Assert.Null(Module<AutomataMgr>.Self.GetMachine(((AutomataMachine)b).MachineId));
                Assert.Equal(2, farm.GetPowerGridLoadCount(farm.GetPowerGridHandleByConsumer(a)));
                Assert.NotNull(Module<AutomataMgr>.Self.GetMachine(((AutomataMachine)c).MachineId));
            }
        }

        [Fact]
        public void TheFarmAndItsMachinesComeBackFromTheSave()
        {
            using (new StartedGame())
            {
                Archive archive = Singleton<Archive>.Instance;
                FarmModule farm = Module<FarmModule>.Self;
                // Machine items, fuel, a power floor under the unit, the farm level and the home
                // level are all set before saving.
                AutomataMachine unit = (AutomataMachine)Put(8000001, 3, 4).unit;
                Module<AutomataMgr>.Self.AddItemToMachine(unit.MachineId, 1500000, 2, 30f);
                Module<AutomataMgr>.Self.AddFuelToMachine(unit.MachineId, 4);
                farm.PutFloor(new CeilIndex(3, 4), FarmFloorType.Power);
                farm.SetLevel(2);
                Module<HomeModule>.Self.HomeLevel = 1;
                archive.SaveCurPlayer();

                // The unit is removed and the level reset after saving, so only the load can bring
                // them back.
                farm.RemoveUnit(farm.GetUnitInfo(new CeilIndex(3, 4)));
                farm.SetLevel(0);
                Assert.True(archive.LoadCurPlayer());

                Assert.Equal(2, farm.Level);
                Assert.Equal(1, Module<HomeModule>.Self.HomeLevel);
                AutomataMachine loaded = (AutomataMachine)farm.GetUnitInfo(new CeilIndex(3, 4)).unit;
                // The loaded unit keeps the machine id it was saved with, and its machine data
                // returns with 4 fuel and 2 items.
                Assert.Equal(unit.MachineId, loaded.MachineId);
                AutomataMachineData machine = Module<AutomataMgr>.Self.GetMachine(loaded.MachineId);
                Assert.Equal(4f, machine.lastFuel_F);
                Assert.Equal(2, machine.GetItemCount(1500000));
            }
        }

        [Fact]
        public void ASeedGrowsOnlyAtItsSeasonsRateAndFoodWithoutBuffsHasNone()
        {
            using (new StartedGame())
            {
                ItemSeedCmpt seed = ItemObject.CreateItem(6000001).GetComponent<ItemSeedCmpt>();
                Assert.Equal(6000001, seed.ItemObject.ItemDataId);
                // The two dates differ only in their second field; the first gives 0.5 growth per
                // second, the second none.
                TimeManager.Self.SetDateTime(new GameDateTime(1, 3, 1, 8, 0, 0), false, TimeManager.JumpingType.Test);
                Assert.Equal(0.5f, seed.GrowthRatePerSecond);
                TimeManager.Self.SetDateTime(new GameDateTime(1, 4, 1, 8, 0, 0), false, TimeManager.JumpingType.Test);
                Assert.Equal(0f, seed.GrowthRatePerSecond);
                // Growth model thresholds are 50 and 100.
                Assert.Equal(new[] { 50f, 100f }, seed.ModelLevel);

                ItemFoodCmpt food = ItemObject.CreateItem(1500000).GetComponent<ItemFoodCmpt>();
                Assert.Equal(20f, food.HpValue);
                // This food has no buffs, and the item 2000001 has no food component at all.
                Assert.Null(food.buffIds);
                Assert.Null(ItemObject.CreateItem(2000001).GetComponent<ItemFoodCmpt>());
                Assert.Equal(1, ItemObject.CreateItem(8000004).GetComponent<ItemBoxItemCmpt>().DropListID);
            }
        }
        [Fact]
        public void AStoreSellsItsStockAndRestocksOnANewDayAtANewPriceIndex()
        {
            using (new StartedGame())
            {
                StoreManagerV40 stores = Module<StoreManagerV40>.Self;
                // Store 1 can be opened but store 2 cannot; loading store 1 makes it CurStore.
                Assert.True(stores.CanOpenStore(1));
                Assert.False(stores.CanOpenStore(2));
                stores.LoadStore(1);
                StoreManagerV40.Store store = stores.CurStore;
                Assert.Equal(500, store.ownMoney);
                Assert.Equal(10, store.productsOnSale[0].itemObj.Number);
                StoreProductData paidInItems = StoreProductData.GetRefData(store.productsOnSale[1].productId);
                Assert.False(paidInItems.IsMoneyBuy);
                Assert.Equal(2, paidInItems.exchangeRateData.id0);
                // Repurchase is accepted for the tag of item 2000001 and refused for tag 0.
                Assert.True(store.CheckRepurchaseItemTag(ItemObject.CreateItem(2000001).ItemBase.RecycleTag));
                Assert.False(store.CheckRepurchaseItemTag(0));

                // Four are taken from the first product, leaving 6; with 5 already recycled none
                // remain to recycle.
                store.productsOnSale[0].itemObj.DeleteNumber(4);
                store.ownMoney = 80;
                store.recycledCount = 5;
                Assert.Equal(0, store.GetRemainRecycleCount());
                // Money is zeroed after saving, so the load must restore 80.
                Singleton<Archive>.Instance.SaveCurPlayer();
                store.ownMoney = 0;
                Assert.True(Singleton<Archive>.Instance.LoadCurPlayer());
                // The store is fetched again after loading instead of reusing the earlier
                // reference.
                store = stores.GetStore(1);
                Assert.Equal(80, store.ownMoney);
                Assert.Equal(6, store.productsOnSale[0].itemObj.Number);

                // A full day of 24 × 60 = 1440 minutes later, loading the store restocks it to 500
                // money and 10 items, resets the recycle count to 5, and draws a price index
                // between 0.8 and 1.2.
                PassMinutes(24 * 60);
                stores.LoadStore(1);
                Assert.Equal(500, stores.CurStore.ownMoney);
                Assert.Equal(10, stores.CurStore.productsOnSale[0].itemObj.Number);
                Assert.Equal(5, stores.CurStore.GetRemainRecycleCount());
                Assert.InRange(stores.CurPriceIndex, 0.8f, 1.2f);
            }
        }
        [Fact]
        public void RubbishIsABoxHoldingItsItemThatTellsWhenItIsGone()
        {
            using (new StartedGame())
            {
                // Walks up from the test binaries' folder until it reaches the one holding
                // Game.Tests.csproj.
                string dir = System.AppContext.BaseDirectory;
                while (!System.IO.File.Exists(System.IO.Path.Combine(dir, "Game.Tests.csproj")))
                    dir = System.IO.Path.GetDirectoryName(dir);
                // The first frame loads the UI's tips canvas, from the game's own data.
                EngineLoop.Tick(0f);
                // Application.dataPath is pointed at that folder while the box is created, and the
                // finally block restores it even when an assert fails.
                string dataPath = Application.dataPath;
                Application.dataPath = dir;
                try
                {
                    ItemBox box = Module<ItemBoxModule>.Self.Create("Home/Rubbish", 2000001, "Main", new Vector3(1, 0, 2), new Vector3(0, 90, 0), false);
                    Assert.Equal(2000001, box.itemId);
                    Assert.Equal(new Vector3(1, 0, 2), box.transform.position);
                    // An unknown path gives no box.
                    Assert.Null(Module<ItemBoxModule>.Self.Create("Home/Nothing", 2000001, "Main", Vector3.zero, Vector3.zero, false));

                    GameObject gone = null;
                    // The handler stores the object it is given, so the event firing can be
                    // checked after the destroy.
                    box.OnRealDestroy += go => gone = go;
                    box.DestroyObj();
                    EngineLoop.Tick(0f);
                    // The cast to object skips Unity's overloaded equality, which treats destroyed
                    // objects as null; the plain comparison after it relies on exactly that
                    // overload.
                    Assert.NotNull((object)gone);
                    Assert.True(box == null);
                }
                finally
                {
                    Application.dataPath = dataPath;
                }
            }
        }
        [Fact]
        public void FarmMachineRowsTellTheirBuffAndPower()
        {
            using (new StartedGame())
            {
                // Row 2 has a temperature buff and runs on the power net; row 1 has no buff.
                Assert.Equal(BuffType.Temperature_Plus, BuffMachineData.GetMachineData(2).Buff);
                Assert.Equal(BuffType.None, BuffMachineData.GetMachineData(1).Buff);
                Assert.Equal(FarmMachineData.PowerType.PowerNet, BuffMachineData.GetMachineData(2).Power);
                CookMachineData drying = DryingMachineData.GetMachineData(3);
                Assert.Equal(FarmMachineData.PowerType.Fuel, drying.Power);
                Assert.Equal(600, drying.TimeMax);
                // Row 9 does not exist, so the lookup gives null.
                Assert.Null(DryingMachineData.GetMachineData(9));
            }
        }
        [Fact]
        public void PlacedPiecesAreFoundByTheirPrefabNameInTheirLayoutsGroup()
        {
            using (new StartedGame())
            {
                // A piece is found only by its name together with its group: the same name in
                // group 0, or another name in group 1, gives null.
                PlaceItemData stone = Module<PlaceItemDataMgr>.Self.GetItemDataByName("Stone01", 1);
                Assert.Equal(100f, stone.HpMax);
                Assert.Equal("Boom01", stone.BoomPath);
                Assert.Null(Module<PlaceItemDataMgr>.Self.GetItemDataByName("Stone01", 0));
                Assert.Null(Module<PlaceItemDataMgr>.Self.GetItemDataByName("Stone02", 1));
            }
        }
    }
}
