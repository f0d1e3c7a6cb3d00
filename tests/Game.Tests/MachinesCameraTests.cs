/*
 * Tests the home machines placed on the farm grid and the camera controllers. The clock moves by
 * jumps through TimeManager, and real frames are used only where frame pacing is under test.
 * Machines are placed with Put or FarmModule.PutUnit, driven by interaction actions and clock
 * jumps, and checked through save and load; after a load each unit is fetched again from the farm
 * by its cell. Camera tests put the tagged player under camera focus, wake trigger boxes around
 * it, and read the active controller's name and pose from CameraManager.
 */
using System.Collections.Generic;
using System.IO;
using Cyrivan;
using Cyrivan.ArchiveNs;
using Cyrivan.CameraSystemNs;
using Cyrivan.FarmNs;
using Cyrivan.HomeNs;
using Cyrivan.HomeViewerNs;
using Cyrivan.IndicatorNs;
using Cyrivan.InputSolutionNs;
using Cyrivan.ItemSystem;
using Cyrivan.ModuleNs;
using Fenbemex;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    // The home's machines placed on the farm and run over the game clock, and the camera's
    // controllers as the game pushes them.
    public class MachinesCameraTests
    {
        /// <summary>
        /// Creates the item, places it at cell (x, y) facing up and returns the placed unit, which
        /// callers cast to its machine type.
        /// </summary>
        static Unit Put(int itemId, int x, int y)
        {
            return Module<FarmModule>.Self.PutUnit(ItemObject.CreateItem(itemId), new CeilIndex(x, y), Rotation.Up).unit;
        }

        static void SetDate(GameDateTime date)
        {
            // Jumps the clock to the date; the zero tick lets components react to the change
            // before the test reads them.
            TimeManager.Self.SetDateTime(date, false, TimeManager.JumpingType.Test);
            EngineLoop.Tick(0f);
        }

        static void PassSeconds(int seconds)
        {
            // Moves the clock by a jump relative to the current time, so growth and drying advance
            // without real frames.
            SetDate(TimeManager.Self.DateTime.AddSeconds(seconds));
        }

        // The farm's shown pieces stay in the scene after the game; a test takes its own away.
        static void DestroyViewers()
        {
            foreach (UnitObjInfo info in Module<FarmModule>.Self.Units)
            {
                if (info.viewer != null)
                {
                    Object.Destroy(info.viewer.gameObject);
                }
            }
            // Destroy is deferred, so a zero tick removes the viewers before the next test.
            EngineLoop.Tick(0f);
        }

        static ItemSeedCmpt Seed(int id)
        {
            // A new seed item of the given id, used only for its seed component.
            return ItemObject.CreateItem(id).GetComponent<ItemSeedCmpt>();
        }

        [Fact]
        public void APlantingBoxGrowsItsSeedOnNutrientOverTheClockAndHarvestsWithThePerfectBonus()
        {
            using (new StartedGame())
            {
                SetDate(new GameDateTime(1, 1, 1, 8, 0, 0));
                // The cast throws if the unit placed for 8000003 is not a planting box.
                PlantingBoxUnit box = (PlantingBoxUnit)Put(8000003, 0, 0);
                // The first 100 with the flag set is accepted; a further 1 without it is refused.
                Assert.True(box.TryAddNutrient(100f, true));
                Assert.False(box.TryAddNutrient(1f));
                box.SetPlant(Seed(6000001));

                // Over 60 s the box draws 0.6 nutrient, 0.01 a second, growth reads 0.6, and the
                // plant shows the grown path but is not yet ripe.
                PassSeconds(60);
                Assert.Equal(0.6f, box.CurrentGrowingPercent, 3);
                Assert.Equal(99.4f, box.CurrentNutrient, 3);
                Assert.Equal("Plant/Grown", box.PlantPath);
                Assert.False(box.PlantRiped);
                // By 120 s the plant is ripe and 1.0 nutrient has been drawn in all, leaving 99.
                PassSeconds(60);
                Assert.True(box.PlantRiped);
                Assert.Equal(99f, box.CurrentNutrient, 3);

                // The seed's harvest drop (two 1500000) and, all nutrient taken above the perfect
                // level, its perfect drop again.
                ItemBag bag = Module<Player>.Self.bag;
                int before = bag.GetItemCount(1500000);
                // Harvesting also empties the box.
                box.HarvestPlant();
                Assert.Equal(before + 4, bag.GetItemCount(1500000));
                Assert.False(box.HasPlant);
            }
        }

        [Fact]
        public void APlantingBoxGrowsByEveryGameSecondWhenFramesPassHalfSeconds()
        {
            using (new StartedGame())
            {
                SetDate(new GameDateTime(1, 1, 1, 8, 0, 0));
                PlantingBoxUnit box = (PlantingBoxUnit)Put(8000003, 0, 0);
                box.TryAddNutrient(100f, true);
                box.SetPlant(Seed(6000001));

                // A frame of 0.025 s is 1.5 game seconds; forty of them are a game minute.
                for (int i = 0; i < 40; i++)
                {
                    EngineLoop.Tick(0.025f);
                }
                // Forty frames must land exactly on 8:01 with the same growth as the single 60 s
                // jump, so per-frame steps add up to the result of one jump.
                Assert.Equal(new GameDateTime(1, 1, 1, 8, 1, 0), TimeManager.Self.DateTime);
                Assert.Equal(0.6f, box.CurrentGrowingPercent, 2);
            }
        }

        [Fact]
        public void APlantingBoxKeepsItsPerfectGrowthThroughTheSaveAndGrowsNothingOutOfSeason()
        {
            using (new StartedGame())
            {
                SetDate(new GameDateTime(1, 1, 1, 8, 0, 0));
                PlantingBoxUnit box = (PlantingBoxUnit)Put(8000003, 0, 0);
                box.TryAddNutrient(100f, true);
                box.SetPlant(Seed(6000001));
                // Two game minutes ripen the plant before the save.
                PassSeconds(120);
                Singleton<Archive>.Instance.SaveCurPlayer();
                Assert.True(Singleton<Archive>.Instance.LoadCurPlayer());

                // The box is fetched again from cell (0, 0), so the checks read the unit as loaded
                // rather than the reference from before the save.
                box = (PlantingBoxUnit)Module<FarmModule>.Self.GetUnitInfo(new CeilIndex(0, 0)).unit;
                Assert.True(box.PlantRiped);
                ItemBag bag = Module<Player>.Self.bag;
                int before = bag.GetItemCount(1500000);
                box.HarvestPlant();
                // Ripeness and the perfect bonus survive the load: the harvest still gives four.
                Assert.Equal(before + 4, bag.GetItemCount(1500000));

                // Winter's rate is zero: the seed stands still and takes no nutrient.
                SetDate(new GameDateTime(1, 4, 1, 8, 0, 0));
                box.SetPlant(Seed(6000001));
                // Ten winter minutes must leave growth at 0 and nutrient at the 99 left after the
                // first crop.
                PassSeconds(600);
                Assert.True(box.IsBadSeason);
                Assert.Equal(0f, box.CurrentGrowingPercent);
                Assert.Equal(99f, box.CurrentNutrient, 3);
            }
        }

        // The prompts the object shows, in order.
        static string Prompts(IInteractBtn target)
        {
            // Joins the descriptions with commas, so a single prompt reads as its bare text.
            return string.Join(",", System.Array.ConvertAll(target.GetTooltipItems(), item => item.description));
        }

        [Fact]
        public void AHeaterIsSwitchedOnAtItsObjectDrawsALoadOnThePowerGridAndStaysOnThroughTheSave()
        {
            using (new StartedGame())
            {
                try
                {
                    FarmModule farm = Module<FarmModule>.Self;
                    UnitObjInfo info = farm.PutUnit(ItemObject.CreateItem(8000006), new CeilIndex(0, 0), Rotation.Up);
                    BufferMachine heater = (BufferMachine)info.unit;
                    // The interaction component lives on the viewer object the farm created for
                    // the unit.
                    IInteractBtn target = info.viewer.GetComponent<PlayerTargetMultiAction>();
                    Assert.Equal(BuffType.Temperature_Plus, heater.Machine.Buff);
                    Assert.Equal("Start", Prompts(target));

                    // Interacting switches the heater on in both the unit and its viewer, and the
                    // prompt flips from Start to Stop.
                    Assert.True(target.TryDoAction(ActionType.ActionInteract));
                    Assert.True(heater.Working);
                    Assert.True(((BufferMachineCtr)info.viewer).IsWorking);
                    Assert.Equal("Stop", Prompts(target));
                    // Power floor under the heater and the next cell, with unit 8000005 at (1, 0),
                    // must form one grid with a load count of 2.
                    farm.PutFloor(new CeilIndex(0, 0), FarmFloorType.Power);
                    farm.PutFloor(new CeilIndex(1, 0), FarmFloorType.Power);
                    Put(8000005, 1, 0);
                    Assert.Equal(2, farm.GetPowerGridLoadCount(farm.GetPowerGridHandleByConsumer(heater)));

                    // The on state must survive save and load; interacting with the reloaded
                    // viewer turns it off.
                    Singleton<Archive>.Instance.SaveCurPlayer();
                    Assert.True(Singleton<Archive>.Instance.LoadCurPlayer());
                    info = farm.GetUnitInfo(new CeilIndex(0, 0));
                    Assert.True(((BufferMachine)info.unit).Working);
                    target = info.viewer.GetComponent<PlayerTargetMultiAction>();
                    Assert.True(target.TryDoAction(ActionType.ActionInteract));
                    Assert.False(((BufferMachine)info.unit).Working);
                }
                finally
                {
                    // Runs even when an assertion fails, so the viewers never outlive the test.
                    DestroyViewers();
                }
            }
        }

        // Game days passing hour by hour, each hour's change raised as the clock raises it.
        static void PassDays(int days)
        {
            for (int i = 0; i < days * 24; i++)
            {
                TimeManager.Self.SetDateTime(TimeManager.Self.DateTime.AddHours(1), true, TimeManager.JumpingType.Test);
            }
        }

        [Fact]
        public void FishInABowlGoHungryOverTheDaysBreedInPairsAreFedAndComeBackFromTheSave()
        {
            using (new StartedGame())
            {
                List<FishChangeType> changes = new List<FishChangeType>();
                // Every change the bowl reports is recorded for the Hunger check below.
                FishBowl bowl = new FishBowl(1, (type, fish) => changes.Add(type));
                try
                {
                    // With 1 as its first argument the bowl takes two fish of kind 3 and refuses a
                    // third.
                    Assert.True(bowl.AddFish(3));
                    Assert.True(bowl.AddFish(3));
                    Assert.False(bowl.AddFish(3));

                    // Three daily meals of 10/7 each, and the pair breeds on the third day.
                    PassDays(3);
                    Assert.Equal(3, bowl.FishCount);
                    // Fish 0 started at 10 and lost 10/7 on each of three days: 10 − 30/7 ≈ 5.714.
                    Assert.Equal(10f - 30f / 7f, bowl.GetFishHp(0), 3);
                    // RemoveFish returns what it took, here one fish of kind 3, leaving the pair.
                    List<IdCount> taken = bowl.RemoveFish();
                    Assert.Equal(3, taken[0].id);
                    Assert.Equal(2, bowl.FishCount);

                    // A fourth day makes fish 0 hungry and raises a Hunger change.
                    PassDays(1);
                    Assert.True(bowl.IsHunger(0));
                    Assert.Contains(FishChangeType.Hunger, changes);
                    // Feeding 20 ends the hunger; fish 1 must reach 10 + (20 − 2 × 40/7)/2 ≈
                    // 14.286.
                    bowl.FeedFish(20f);
                    Assert.False(bowl.IsHunger(0));
                    Assert.Equal(10f + (20f - 2 * 40f / 7f) / 2f, bowl.GetFishHp(1), 3);

                    // The bowl is written to memory and read into a new bowl built without a
                    // callback.
                    MemoryStream stream = new MemoryStream();
                    bowl.Serialize(new BinaryWriter(stream));
                    FishBowl loaded = new FishBowl(1, null);
                    stream.Position = 0;
                    loaded.Deserialize(new BinaryReader(stream));
                    // OnDestroy is called on the loaded bowl before checks that read only its
                    // restored count and hp.
                    loaded.OnDestroy();
                    Assert.Equal(2, loaded.FishCount);
                    Assert.Equal(bowl.GetFishHp(1), loaded.GetFishHp(1));
                }
                finally
                {
                    bowl.OnDestroy();
                }
            }
        }

        [Fact]
        public void ABowlWithoutAJarRowHasNoLimitAndItsPairBreeds()
        {
            using (new StartedGame())
            {
                // With 2 as its first argument the bowl accepts a third fish, and three days later
                // it holds four.
                FishBowl bowl = new FishBowl(2, null);
                try
                {
                    Assert.True(bowl.AddFish(3));
                    Assert.True(bowl.AddFish(3));
                    Assert.True(bowl.AddFish(3));
                    PassDays(3);
                    Assert.Equal(4, bowl.FishCount);
                }
                finally
                {
                    bowl.OnDestroy();
                }
            }
        }

        [Fact]
        public void FeedSharedAmongHungryFishGivesNoMoreThanWasPutIn()
        {
            using (new StartedGame())
            {
                FishBowl bowl = new FishBowl(1, null);
                try
                {
                    // Fish of kinds 3 and 4 share the bowl; five days leave both hungry.
                    bowl.AddFish(3);
                    bowl.AddFish(4);
                    PassDays(5);
                    Assert.True(bowl.IsHunger(0) && bowl.IsHunger(1));

                    // The small fish lacks 50/7 of its 40 share; the big one gets the other 40 - 50/7.
                    bowl.FeedFish(40f);
                    // The small fish gets exactly what it lacks and tops out at 10, and the rest
                    // goes to the big one: 50/7 + (40 − 50/7) = 40 in all.
                    Assert.Equal(10f, bowl.GetFishHp(0), 3);
                    // 100 − 62.5 + 32.857 ≈ 70.357.
                    Assert.Equal(100f - 62.5f + 40f - 50f / 7f, bowl.GetFishHp(1), 3);
                }
                finally
                {
                    bowl.OnDestroy();
                }
            }
        }

        [Fact]
        public void ADryingMachineDriesWhatThePlayerPutsInTenMinutesEachAndHandsItAllOver()
        {
            using (new StartedGame())
            {
                try
                {
                    // The player gets three of item 1500000 and selects them in the item bar so
                    // the attack action has something to put in.
                    UnitObjInfo info = Module<FarmModule>.Self.PutUnit(ItemObject.CreateItem(8000007), new CeilIndex(0, 0), Rotation.Up);
                    DryingMachine machine = (DryingMachine)info.unit;
                    IInteractBtn target = info.viewer.GetComponent<PlayerTargetMultiAction>();
                    ItemBag bag = Module<Player>.Self.bag;
                    bag.AddItem(1500000, 3);
                    bag.itemBar.SetCurUseIndex(System.Array.FindIndex(bag.itemBar.itemBarItems, item => item != null && item.ItemDataId == 1500000));
                    // Each attack action on the machine puts one held item in.
                    for (int i = 0; i < 3; i++)
                    {
                        Assert.True(target.TryDoAction(ActionType.ActionAttack));
                    }
                    // The count is read after the three went in, so collection is measured against
                    // what the bag holds after insertion.
                    int before = bag.GetItemCount(1500000);

                    // One frame runs after insertion before the clock jumps.
                    EngineLoop.Tick(0f);
                    // At 10 minutes some items are dry and some still wait, so the three do not
                    // all finish together.
                    PassSeconds(10 * 60);
                    Assert.True(machine.CheckHasDryedMats());
                    Assert.True(machine.CheckHasNeedDryingMats());
                    // At 35 minutes, past the 30 that three items at ten each need, nothing waits.
                    PassSeconds(25 * 60);
                    Assert.False(machine.CheckHasNeedDryingMats());
                    // Interaction hands over all three dried items and leaves nothing dried
                    // inside.
                    Assert.True(target.TryDoAction(ActionType.ActionInteract));
                    Assert.Equal(before + 3, bag.GetItemCount(1500000));
                    Assert.False(machine.CheckHasDryedMats());
                }
                finally
                {
                    DestroyViewers();
                }
            }
        }

        // The player gets count of item id and holds it.
        static void Hold(int id, int count)
        {
            ItemBag bag = Module<Player>.Self.bag;
            bag.AddItem(id, count);
            bag.itemBar.SetCurUseIndex(System.Array.FindIndex(bag.itemBar.itemBarItems, item => item != null && item.ItemDataId == id));
        }

        // A drying machine at (0, 0), the player holding count of 1500000 at it.
        static IInteractBtn DryingMachineAtHand(int count)
        {
            UnitObjInfo info = Module<FarmModule>.Self.PutUnit(ItemObject.CreateItem(8000007), new CeilIndex(0, 0), Rotation.Up);
            Hold(1500000, count);
            return info.viewer.GetComponent<PlayerTargetMultiAction>();
        }

        static DryingMachine DryingMachineAt00()
        {
            return (DryingMachine)Module<FarmModule>.Self.GetUnitInfo(new CeilIndex(0, 0)).unit;
        }

        [Fact]
        public void AnItemPutInADryingMachineLongAfterItStoppedWithItsGoodsUncollectedStillTakesTenMinutes()
        {
            using (new StartedGame())
            {
                try
                {
                    IInteractBtn target = DryingMachineAtHand(2);
                    Assert.True(target.TryDoAction(ActionType.ActionAttack));
                    EngineLoop.Tick(0f);
                    // The single item is dry after 10 minutes and nothing else waits.
                    PassSeconds(10 * 60);
                    Assert.True(DryingMachineAt00().CheckHasDryedMats());
                    Assert.False(DryingMachineAt00().CheckHasNeedDryingMats());

                    // An hour passes with the dried item left uncollected.
                    PassSeconds(60 * 60);
                    // A new item put in now needs its own full 10 minutes: it is still drying at 5
                    // and done at 10, so the idle hour does not count towards it.
                    Assert.True(target.TryDoAction(ActionType.ActionAttack));
                    EngineLoop.Tick(0f);
                    PassSeconds(5 * 60);
                    Assert.True(DryingMachineAt00().CheckHasNeedDryingMats());
                    PassSeconds(5 * 60);
                    Assert.False(DryingMachineAt00().CheckHasNeedDryingMats());
                }
                finally
                {
                    DestroyViewers();
                }
            }
        }

        [Fact]
        public void ADryingMachineThatDriedTwoKindsAtOnceDriesTheNextTwoKinds()
        {
            using (new StartedGame())
            {
                try
                {
                    IInteractBtn target = DryingMachineAtHand(1);
                    // Two different kinds go in together; both must be finished within one
                    // 10-minute run, after which the machine stops working.
                    Assert.True(target.TryDoAction(ActionType.ActionAttack));
                    Hold(1004001, 1);
                    Assert.True(target.TryDoAction(ActionType.ActionAttack));
                    EngineLoop.Tick(0f);
                    PassSeconds(10 * 60);
                    Assert.False(DryingMachineAt00().Machine.working);

                    // Two more kinds must likewise finish together within the next 10 minutes.
                    Hold(1007001, 1);
                    Assert.True(target.TryDoAction(ActionType.ActionAttack));
                    Hold(1006001, 1);
                    Assert.True(target.TryDoAction(ActionType.ActionAttack));
                    EngineLoop.Tick(0f);
                    PassSeconds(10 * 60);
                    Assert.False(DryingMachineAt00().CheckHasNeedDryingMats());
                }
                finally
                {
                    DestroyViewers();
                }
            }
        }

        [Fact]
        public void ADryingMachineKeepsWhatIsDryingAndWhatIsDoneThroughTheSaveAndStopsWhenAllIsDry()
        {
            using (new StartedGame())
            {
                try
                {
                    IInteractBtn target = DryingMachineAtHand(3);
                    for (int i = 0; i < 3; i++)
                    {
                        Assert.True(target.TryDoAction(ActionType.ActionAttack));
                    }
                    ItemBag bag = Module<Player>.Self.bag;
                    int before = bag.GetItemCount(1500000);
                    EngineLoop.Tick(0f);
                    // Fifteen minutes in, some items are dry and some still wait, and the save
                    // must keep both.
                    PassSeconds(15 * 60);

                    Singleton<Archive>.Instance.SaveCurPlayer();
                    Assert.True(Singleton<Archive>.Instance.LoadCurPlayer());
                    Assert.True(DryingMachineAt00().CheckHasDryedMats());
                    Assert.True(DryingMachineAt00().CheckHasNeedDryingMats());
                    EngineLoop.Tick(0f);
                    // Drying resumes after the load: at 25 minutes something still waits; at 30
                    // all are dry and the machine stops.
                    PassSeconds(10 * 60);
                    Assert.True(DryingMachineAt00().CheckHasNeedDryingMats());
                    PassSeconds(5 * 60);
                    Assert.False(DryingMachineAt00().CheckHasNeedDryingMats());
                    Assert.False(DryingMachineAt00().Machine.working);

                    // The viewer is looked up again after the load, so the interaction goes to the
                    // loaded one.
                    target = Module<FarmModule>.Self.GetUnitInfo(new CeilIndex(0, 0)).viewer.GetComponent<PlayerTargetMultiAction>();
                    Assert.True(target.TryDoAction(ActionType.ActionInteract));
                    Assert.Equal(before + 3, Module<Player>.Self.bag.GetItemCount(1500000));
                }
                finally
                {
                    DestroyViewers();
                }
            }
        }

        /// <summary>
        /// Frames of 0.02 s, one physics step each.
        /// </summary>
        static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                EngineLoop.Tick(0.02f);
            }
        }

        // A camera box of the scene (a trigger) around the player, its script to be added; the
        // player is in it from the physics step after it is switched on.
        static GameObject Box(Collider player)
        {
            GameObject box = new GameObject("Box");
            // Created inactive so the box script can be added and set up before Unity wakes it on
            // activation.
            box.SetActive(false);
            box.transform.position = player.transform.position;
            box.AddComponent<BoxCollider>().isTrigger = true;
            return box;
        }

        // The player walks out of the box (a physics step is 0.02 s).
        static void Leave(Collider player)
        {
            player.transform.position += Vector3.forward * 5f;
            Frames(2);
        }

        // The player's object (tagged as the boxes look for it), followed by the camera.
        static Collider FollowedPlayer(Vector3 position)
        {
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            player.transform.position = position;
            // Sets the camera focus to the player; one frame lets the controllers take it up.
            CameraManagerLoader.Self.InitFocus(player.transform);
            Frames(1);
            // Uses the player's own collider, or adds a box collider when none is found, so the
            // trigger boxes can detect it.
            return player.GetComponent<Collider>() ?? player.AddComponent<BoxCollider>();
        }

        static bool LooksAt(Transform camera, Vector3 point)
        {
            // True when the camera's forward is within 0.5° of the direction to the point.
            return Vector3.Angle(camera.forward, point - camera.position) < 0.5f;
        }

        [Fact]
        public void AFirstPersonBoxPutsTheCameraAtThePlayerKeepingItsViewAndLeavingItGivesTheViewBack()
        {
            using (new StartedGame())
            {
                CameraManager cameras = CameraManager.Instance;
                Collider player = FollowedPlayer(new Vector3(4f, 0f, 2f));
                GameObject boxObject = Box(player);
                try
                {
                    boxObject.AddComponent<StandardFirstPersonCameraBox>();
                    // The third-person view direction, recorded before the box wakes.
                    Vector3 view = cameras.SourceTransform.forward;
                    boxObject.SetActive(true);
                    // Two frames cover the physics step after activation in which the trigger
                    // first holds the player.
                    Frames(2);
                    Assert.Equal("StandardFirstPersonCamera", cameras.CurrentCameraControllerName);
                    // The first-person camera sits at the player's position but keeps the recorded
                    // forward within 0.5°.
                    Assert.Equal(player.transform.position, cameras.SourceTransform.position);
                    Assert.True(Vector3.Angle(view, cameras.SourceTransform.forward) < 0.5f);

                    // Walking out hands control back to the third-person controller.
                    Leave(player);
                    Assert.Equal("StandardThirdPersonCamera", cameras.CurrentCameraControllerName);
                }
                finally
                {
                    Object.Destroy(boxObject);
                }
            }
        }

        [Fact]
        public void ABattleBoxFramesThePlayerAndItsEnemyAndLeavingItGivesTheViewBack()
        {
            using (new StartedGame())
            {
                CameraManager cameras = CameraManager.Instance;
                Collider player = FollowedPlayer(Vector3.zero);
                GameObject enemy = new GameObject("Enemy");
                enemy.transform.position = new Vector3(10f, 0f, 0f);
                GameObject boxObject = Box(player);
                try
                {
                    // The box's enemy is set in the scene before it wakes.
                    boxObject.AddComponent<BattleLockedCameraBox>().focusTransform = enemy.transform;
                    boxObject.SetActive(true);
                    Frames(2);
                    Assert.Equal("BattleLockedCamera", cameras.CurrentCameraControllerName);
                    Transform camera = cameras.SourceTransform;
                    // On the line from the enemy towards the player, looking at the enemy.
                    Assert.True(LooksAt(camera, enemy.transform.position));
                    // With the player at the origin and the enemy at (10, 0, 0) that line is the x
                    // axis, so z must be 0 and the camera must sit short of the enemy at x < 10.
                    Assert.Equal(0f, camera.position.z, 3);
                    Assert.True(camera.position.x < 10f);

                    Leave(player);
                    Assert.Equal("StandardThirdPersonCamera", cameras.CurrentCameraControllerName);
                }
                finally
                {
                    Object.Destroy(boxObject);
                    Object.Destroy(enemy);
                }
            }
        }

        [Fact]
        public void ALutBoxBlendsTheColourCurvesToItsOwnWhileThePlayerIsInsideAndBackAfter()
        {
            using (new StartedGame())
            {
                // The LUT handler is read from the camera manager to check the curves it is
                // currently blending.
                CameraFX_LUT lut = (CameraFX_LUT)CameraManager.Instance.GetComponentHandler("LUT");
                Collider player = FollowedPlayer(Vector3.zero);
                GameObject boxObject = Box(player);
                try
                {
                    LUTCameraBox box = boxObject.AddComponent<LUTCameraBox>();
                    // Flat curves at 0.5, so every input evaluates to 0.5 once the blend is
                    // complete.
                    box.rChannel = box.gChannel = box.bChannel = new AnimationCurve(new Keyframe(0f, 0.5f), new Keyframe(1f, 0.5f));
                    boxObject.SetActive(true);
                    // 150 frames, 3 s, for the blend to settle on the box's curve.
                    Frames(150);
                    Assert.Equal(0.5f, lut.GChannel.Evaluate(1f), 2);
                    Leave(player);
                    // Another 3 s after leaving brings input 1 back to 1.
                    Frames(150);
                    Assert.Equal(1f, lut.GChannel.Evaluate(1f), 2);
                }
                finally
                {
                    Object.Destroy(boxObject);
                }
            }
        }

        [Fact]
        public void AFixedCameraStaysWhereItIsAndTurnsToItsTarget()
        {
            using (new StartedGame())
            {
                CameraManager cameras = CameraManager.Instance;
                Collider player = FollowedPlayer(Vector3.zero);
                GameObject target = new GameObject("Target");
                target.transform.position = new Vector3(20f, 0f, 0f);
                try
                {
                    // The camera's position before the push, which the fixed controller must keep.
                    Vector3 place = cameras.SourceTransform.position;
                    cameras.PushStackActiveController("FixedPointCamera", new CameraFocusArg { FocusTransform = target.transform });
                    // One frame in, the controller is active but not yet facing the target at (20,
                    // 0, 0), so it turns gradually.
                    Frames(1);
                    Assert.Equal("FixedPointCamera", cameras.CurrentCameraControllerName);
                    Assert.False(LooksAt(cameras.SourceTransform, target.transform.position));
                    // After 100 more frames it faces the target while its position has not
                    // changed.
                    Frames(100);
                    Assert.Equal(place, cameras.SourceTransform.position);
                    Assert.True(LooksAt(cameras.SourceTransform, target.transform.position));
                }
                finally
                {
                    Object.Destroy(target);
                }
            }
        }

        [Fact]
        public void AKilledEnemyLeftInTheBattleListDoesNotTurnTheViewAwayFromTheLivingOne()
        {
            using (new StartedGame())
            {
                CameraManager cameras = CameraManager.Instance;
                Collider player = FollowedPlayer(new Vector3(0f, 0f, 10f));
                GameObject enemy = new GameObject("Enemy");
                GameObject killed = new GameObject("Killed");
                enemy.transform.position = new Vector3(10f, 0f, 10f);
                try
                {
                    AroundEnemyMediator enemies = new AroundEnemyMediator();
                    // The destroyed enemy comes first in the list, ahead of the living one.
                    enemies.EnemiesList.Add(killed.transform);
                    enemies.EnemiesList.Add(enemy.transform);
                    // This frame lets the destroy take effect, so the list holds a destroyed
                    // transform when the controller starts.
                    Object.Destroy(killed);
                    Frames(1);
                    // The battle controller gets the enemy list and the player as its focus, and
                    // it must look at the living enemy at (10, 0, 10).
                    cameras.PushStackActiveController("BattleLockedCamera", new BattleLockedCameraArg { AroundEnemyMediator = enemies },
                        new CameraFocusArg { FocusTransform = player.transform });
                    Frames(1);
                    Assert.True(LooksAt(cameras.SourceTransform, enemy.transform.position));
                }
                finally
                {
                    Object.Destroy(enemy);
                }
            }
        }
    }
}
