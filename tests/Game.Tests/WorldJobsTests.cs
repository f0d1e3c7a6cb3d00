/*
 * Drives the running game through xunit facts that check world behaviour: trees, weather and sky,
 * carried animals, scene items built from kits or creation sites, spawning, distance culling,
 * physics triggers and grass. Most facts open a StartedGame scope, load the main scenario and then
 * advance time only through EngineLoop.Tick with explicit frame lengths, so every wait is a sum of
 * those deltas. Helpers build scene objects the way a scene would hold them, filling inspector
 * fields by reflection before the objects wake. Several facts save with Archive and load again to
 * show which state survives, and SleepTillMorning comes in through the static import of
 * StartedGame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Commonder;
using Cyrivan;
using Cyrivan.ActorNs;
using Cyrivan.ArchiveNs;
using Cyrivan.GearSystem;
using Cyrivan.HoldNs;
using Cyrivan.InputSolutionNs;
using Cyrivan.MessageSystem;
using Cyrivan.ModuleNs;
using Cyrivan.ScenarioNs;
using Cyrivan.Spawn;
using Cyrivan.TipsNs;
using Cyrivan.TreeNs;
using Cyrivan.WeatherNs;
using Fenbemex;
using RensaTia;
using UnityEngine;
using Xunit;
using static Game.Tests.StartedGame;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// The class keeps no state of its own; what the facts share lives in the game singletons that
    /// StartedGame sets up per scope. The two facts that run without that scope destroy what they
    /// create and tick once so the destruction takes effect.
    /// </summary>
    public class WorldJobsTests
    {
        // A tree as the terrain hands it: where it stands, its prototype, untouched.
        internal static MyTreeInstance Tree(Vector3 pos, int prototype)
        {
            // The values are written in the order MyTreeInstance.Deserialize reads them, so any
            // change to that record format has to be made here too; only the position and
            // prototype vary between callers.
            MemoryStream s = new MemoryStream();
            BinaryWriter w = new BinaryWriter(s);
            w.Write(pos.x); w.Write(pos.y); w.Write(pos.z);
            w.Write(0f); w.Write(1f); w.Write(1f); w.Write(prototype);
            w.Write(0f); w.Write(-1); w.Write(0);
            // The stream is rewound because the writer left it at its end; without this the reader
            // would start past the last byte and fail.
            s.Position = 0;
            MyTreeInstance tree = new MyTreeInstance();
            tree.Deserialize(new BinaryReader(s));
            return tree;
        }

        // A field the scene sets in the inspector.
        static void SetField(object target, string name, object value)
        {
            // Public and non-public instance fields are searched, but a private field declared on
            // a base type is not found. For a wrong or renamed name GetField returns null and
            // SetValue throws a NullReferenceException, so the fact fails at setup rather than
            // later.
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }

        [Fact]
        public void AFelledTreeLeavesItsStumpAndRegrowsAfterItsFreshDays()
        {
            using (new StartedGame())
            {
                // The trees are installed only after the scenario has loaded and two frames have
                // run; the assertions below all read the set given to InitTrees.
                ScenarioModule.Self.LoadScenario(Scenes.Main);
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                TreesManager trees = Module<TreesManager>.Self;
                // Two trees 20 apart on the x axis, both with prototype 0, which is the single
                // prototype supplied next.
                trees.InitTrees(new[] { Tree(new Vector3(10, 0, 0), 0), Tree(new Vector3(30, 0, 0), 0) });
                trees.SetPrototypes(new[] { new GameObject("Tree01") });
                // A freshly installed tree reports full health as 1.
                Assert.Equal(1f, trees.GetHpPercent(0));

                // At x = 20 the player is 10 from both trees and nothing is focused; at x = 12
                // tree 0 is 2 away and becomes the focus.
                trees.TickTrees(new Vector3(20, 0, 0));
                Assert.Null(trees.FocusTree);
                trees.TickTrees(new Vector3(12, 0, 0));
                // The focused tree is built from the prototype: its first child carries the
                // prototype's name, and its parent sits at the tree's position (10, 0, 0).
                Assert.Equal("Tree01", trees.FocusTree.transform.GetChild(0).name);
                Assert.Equal(new Vector3(10, 0, 0), trees.FocusTree.transform.parent.localPosition);
                Assert.True(trees.KickTree(0));
                // Raising the health of a tree already at full reports no change; lowering it by
                // 60 does, and leaves a trunk.
                Assert.False(trees.ChangeHp(0, 10));
                Assert.True(trees.ChangeHp(0, -60));
                Assert.True(trees.IsTrunk(0));
                // A second drop of 60 turns the trunk into a stub, which can no longer be chopped.
                trees.ChangeHp(0, -60);
                Assert.True(trees.IsStub(0));
                Assert.False(trees.CanChop(0));
                // Saved with two trees, then reset to one; the load brings the count back to 2, so
                // the tree set travels with the player's save and overrides what InitTrees
                // installed.
                Singleton<Archive>.Instance.SaveCurPlayer();
                trees.InitTrees(new[] { Tree(new Vector3(10, 0, 0), 0) });
                Assert.True(Singleton<Archive>.Instance.LoadCurPlayer());
                Assert.Equal(2, trees.GetTreeCount());
                // The stub stays a stub through three mornings and is a trunk again on the fourth.
                for (int d = 0; d < 3; d++)
                {
                    SleepTillMorning();
                    Assert.True(trees.IsStub(0));
                }
                SleepTillMorning();
                Assert.True(trees.IsTrunk(0));
            }
        }

        [Fact]
        public void TheWeatherChangesWithEachNewDayAsRolledOrAsTheDateIsConfigured()
        {
            using (new StartedGame())
            {
                WeatherModule weather = Module<WeatherModule>.Self;
                List<WeatherState> changes = new List<WeatherState>();
                // Every weather change raised from here on is appended, so the list length counts
                // change events.
                weather.WeatherChangeEvent += changes.Add;
                EngineLoop.Tick(0.1f);
                GameDateTime today = TimeManager.Self.DateTime;
                // The first frame settles today's weather from GetWeatherOfDay for spring on the
                // current date and raises exactly one change.
                Assert.Equal(weather.GetWeatherOfDay(Season.Spring, today.Day, today.Month, today.Year), weather.CurWeatherState);
                Assert.Single(changes);

                HashSet<WeatherState> seen = new HashSet<WeatherState>();
                for (int day = 1; day <= 28; day++)
                {
                    // Each pass jumps to noon of day d in month 1 and runs two frames before the
                    // current weather is read.
                    TimeManager.Self.SetDateTime(new GameDateTime(1, 1, day, 12, 0, 0), false, TimeManager.JumpingType.Test);
                    EngineLoop.Tick(0.1f);
                    EngineLoop.Tick(0.1f);
                    seen.Add(weather.CurWeatherState);
                }
                // The list already held one entry, so the 28 jumps added 27 changes between them.
                Assert.Equal(28, changes.Count);
                // Subset with the expected set first checks that every weather seen in month 1 is
                // sunny, cloudy or rainy day; the next assertion requires at least two of them.
                Assert.Subset(new HashSet<WeatherState> { WeatherState.Sunny, WeatherState.Cloudy, WeatherState.RainDay }, seen);
                Assert.True(seen.Count > 1);

                // Jumping to the first day of month 4 gives snow, and the sky executor's star
                // output is above zero at midnight.
                TimeManager.Self.SetDateTime(new GameDateTime(1, 4, 1, 0, 0, 0), false, TimeManager.JumpingType.Test);
                EngineLoop.Tick(0.1f);
                Assert.Equal(WeatherState.SnowDay, weather.CurWeatherState);
                Assert.True(weather.TorroLinObj.GetComponent<TorroLin.Executor>().Output.StarPower > 0);

                // With automatic weather stopped, a weather set by hand survives the move to the
                // next day; rain leaves the executor fully wet and with no star output at noon.
                weather.StopAutoWeather();
                weather.SetWeather(WeatherState.RainDay);
                TimeManager.Self.SetDateTime(new GameDateTime(1, 4, 2, 12, 0, 0), false, TimeManager.JumpingType.Test);
                EngineLoop.Tick(0.1f);
                Assert.Equal(WeatherState.RainDay, weather.CurWeatherState);
                Assert.Equal(1f, weather.TorroLinObj.GetComponent<TorroLin.Executor>().WetCoef);
                Assert.Equal(0f, weather.TorroLinObj.GetComponent<TorroLin.Executor>().Output.StarPower);
            }
        }

        [Fact]
        public void AChickenCarriedToTheHenhouseSitsInItsFirstFreeSlotAndItsMasterCalmsDown()
        {
            using (new StartedGame())
            {
                ScenarioModule.Self.LoadScenario(Scenes.Main);
                EngineLoop.Tick(0.02f);
                // Two actors in the main scene: the one to be carried and the one whose faction
                // the assertions watch.
                Actor chicken = ActorMgr.Self.CreateActor(700, 3100001, Scenes.Main, false);
                Actor master = ActorMgr.Self.CreateActor(701, 4000002, Scenes.Main, false);
                PickUpInteraction pick = chicken.gameObject.AddComponent<PickUpInteraction>();
                // The carried item id is an inspector field, so it is set by reflection; the
                // rooster fact uses a different id and is refused by the henhouse.
                SetField(pick, "pickID", 8010002);
                GameObject house = new GameObject("Henhouse");
                house.transform.position = new Vector3(0, 0, 20);
                GameObject slot = new GameObject("Lay0");
                slot.transform.SetParent(house.transform, false);
                HenhouseMgr henhouse = house.AddComponent<HenhouseMgr>();
                // The henhouse gets exactly one lay slot, so putting one animal in fills it and
                // CanPutIn turns false.
                SetField(henhouse, "lays", new[] { slot.AddComponent<LayPos>() });
                house.AddComponent<PutDownInteraction>();
                List<int> putDown = new List<int>();
                HoldMgr.Self.putDownEvent += putDown.Add;
                // Neither object gets a PlayerTarget from the fact itself; it is read from them
                // below, and this frame runs before any action is taken on them.
                EngineLoop.Tick(0.02f);

                // Picking up hides the animal, puts the hold manager and the player into the
                // holding state, and sets the master's faction to 10.
                chicken.GetComponent<PlayerTarget>().DoObjectAction();
                Assert.True(HoldMgr.Self.HoldingSth);
                Assert.True(Player.Self.HasExtraHoldItem());
                Assert.False(chicken.Visible);
                Assert.Equal(10, master.factionId);
                // While carried, the animal's position follows the player exactly after one frame.
                Player.Self.GamePos = new Vector3(3, 0, 3);
                EngineLoop.Tick(0.02f);
                Assert.Equal(new Vector3(3, 0, 3), chicken.gamePos);

                // Putting it down raises putDownEvent once with the pick id, parents the animal
                // under the slot, clears both holding states and moves the master's faction off
                // 10; the animal stays hidden inside.
                house.GetComponent<PlayerTarget>().DoObjectAction();
                Assert.False(HoldMgr.Self.HoldingSth);
                Assert.False(Player.Self.HasExtraHoldItem());
                Assert.Equal(new List<int> { 8010002 }, putDown);
                Assert.Equal(1, slot.transform.childCount);
                Assert.False(henhouse.CanPutIn());
                Assert.False(chicken.Visible);
                Assert.NotEqual(10, master.factionId);
            }
        }

        [Fact]
        public void TheHenhouseTakesOnlyHensAndWhatIsCarriedIsPutDownOnWaking()
        {
            using (new StartedGame())
            {
                ScenarioModule.Self.LoadScenario(Scenes.Main);
                EngineLoop.Tick(0.02f);
                Actor rooster = ActorMgr.Self.CreateActor(700, 3100001, Scenes.Main, false);
                // Same setup as the previous fact with one slot, but the carried item id differs,
                // and no position is given to the henhouse.
                SetField(rooster.gameObject.AddComponent<PickUpInteraction>(), "pickID", 8010001);
                GameObject house = new GameObject("Henhouse");
                GameObject slot = new GameObject("Lay0");
                slot.transform.SetParent(house.transform, false);
                SetField(house.AddComponent<HenhouseMgr>(), "lays", new[] { slot.AddComponent<LayPos>() });
                house.AddComponent<PutDownInteraction>();
                object[] tip = null;
                Singleton<TipsMgr>.Instance.TipsEvent += o => tip = o;
                EngineLoop.Tick(0.02f);

                rooster.GetComponent<PlayerTarget>().DoObjectAction();
                // The henhouse refuses the rooster with a tip, the player keeps holding it and the
                // slot stays empty.
                house.GetComponent<PlayerTarget>().DoObjectAction();
                Assert.Equal("Only hens go in the henhouse.", tip[0]);
                Assert.True(HoldMgr.Self.HoldingSth);
                Assert.Equal(0, slot.transform.childCount);

                Player.Self.GamePos = new Vector3(3, 0, 3);
                // Sleeping while holding puts the animal down on waking: one unit along the
                // player's facing and 1.5 units up from the player's position.
                SleepTillMorning();
                Assert.False(HoldMgr.Self.HoldingSth);
                Assert.False(Player.Self.HasExtraHoldItem());
                Assert.Equal(Player.Self.GamePos + Player.Self.GameRot * Vector3.forward + Vector3.up * 1.5f, rooster.gamePos);
                // After the scenario is loaded again and two frames have run, the set-down rooster
                // is visible.
                ScenarioModule.Self.LoadScenario(Scenes.Main);
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                Assert.True(rooster.Visible);
            }
        }

        [Fact]
        public void ABusStopMarkBuildsABusStopFromTheKitAndTheSaveKeepsWhoBuiltIt()
        {
            using (new StartedGame())
            {
                ScenarioModule.Self.LoadScenario(Scenes.Main);
                EngineLoop.Tick(0.02f);
                SceneItemManager items = Module<SceneItemManager>.Self;
                GameObject markObj = new GameObject("BusStopMark");
                markObj.transform.position = new Vector3(5, 0, 5);
                markObj.AddComponent<PlayerTarget>();
                SceneItemCreatorMark mark = markObj.AddComponent<SceneItemCreatorMark>();
                // The mark is filled as the scene would: its own type and id, and what it builds,
                // the item it consumes, the model path and the resulting type.
                mark.m_type = SceneItemType.BusStopMark;
                mark.m_id = 1;
                mark.createItemId = 2050001;
                mark.createItemModel = "Mission/Transfer_Busstop";
                mark.createItemType = SceneItemType.BusStop;
                mark.Not_Enough_Material_Trans = SceneItemConstants.Not_Enough_Material_Trans;
                List<string> built = new List<string>();
                // Each built item is recorded as "type id creator", with the type cast back to its
                // enum name.
                items.OnCreateSceneItem += (type, id, creator) => built.Add((SceneItemType)type + " " + id + " " + creator);
                object[] tip = null;
                Singleton<TipsMgr>.Instance.TipsEvent += o => tip = o;
                EngineLoop.Tick(0.02f);
                // One frame after the components are added, the mark is registered under its type
                // and id.
                Assert.Same(mark, items.GetSceneItem(SceneItemType.BusStopMark, 1));

                // Without the kit item in the bag the action only raises the missing-materials
                // tip.
                markObj.GetComponent<PlayerTarget>().DoObjectAction();
                Assert.Equal("Not enough materials.", tip[0]);
                Player.Self.bag.AddItem(2050001, 1, false);
                // With the kit, building starts: nothing exists after 1 s, and after a further 0.5
                // s and an empty frame the bus stop exists, so the build takes more than 1 s and
                // at most 1.5 s.
                markObj.GetComponent<PlayerTarget>().DoObjectAction();
                EngineLoop.Tick(1f);
                Assert.Empty(built);
                EngineLoop.Tick(0.5f);
                EngineLoop.Tick(0f);
                int builder = Player.Self.actor.id;
                Assert.Equal(new List<string> { "BusStop 1 " + builder }, built);
                // Building consumed the kit and destroyed the mark; markObj == null uses Unity's
                // overloaded equality, which is true for a destroyed object.
                Assert.Equal(0, Player.Self.bag.GetItemCount(2050001));
                Assert.True(markObj == null);
                Assert.Null(items.GetSceneItem(SceneItemType.BusStopMark, 1));
                // The bus stop takes the mark's id and position and can be used for transfer at
                // once.
                SceneItemCreatorItem stop = (SceneItemCreatorItem)items.GetSceneItem(SceneItemType.BusStop, 1);
                Assert.Equal(new Vector3(5, 0, 5), stop.Pos);
                Assert.True(stop.CanTransfer());

                // Saved with the bus stop, then deleted; the load restores it with its builder's
                // actor id and position, and does not bring back the mark.
                Singleton<Archive>.Instance.SaveCurPlayer();
                Assert.True(items.DeleteSceneItem(SceneItemType.BusStop, 1));
                EngineLoop.Tick(0f);
                Assert.Null(items.GetSceneItem(SceneItemType.BusStop, 1));
                Singleton<Archive>.Instance.LoadCurPlayer();
                EngineLoop.Tick(0f);
                stop = (SceneItemCreatorItem)items.GetSceneItem(SceneItemType.BusStop, 1);
                Assert.Equal(builder, stop.CreatorId);
                Assert.Equal(new Vector3(5, 0, 5), stop.Pos);
                Assert.Equal(0, items.GetItemCount(SceneItemType.BusStopMark));
            }
        }

        // A creation site as the scene holds it: its parts (taking items 1500000 and 2000001) near
        // its multi-action target; the board's screen gives it creation 100 (picked up as 1500000).
        static SceneItemCreation CreationSite(Vector3 pos)
        {
            // The object is inactive while components and fields are added, so the components wake
            // only after their part list and id are set by SetActive(true).
            GameObject site = new GameObject("Site");
            site.SetActive(false);
            site.transform.position = pos;
            site.AddComponent<PlayerTargetMultiAction>();
            List<CreationPart> parts = new List<CreationPart>();
            int[] partItems = { 1500000, 2000001 };
            for (int i = 0; i < 2; i++)
            {
                GameObject partObj = new GameObject("Part" + i);
                partObj.transform.SetParent(site.transform, false);
                // Parts are one unit apart along x, with part ids 0 and 1 matching the index of
                // their item.
                partObj.transform.localPosition = new Vector3(i, 0, 0);
                CreationPart part = partObj.AddComponent<CreationPart>();
                SetField(part, "partId", i);
                SetField(part, "itemId", partItems[i]);
                parts.Add(part);
            }
            SceneItemCreation creation = site.AddComponent<SceneItemCreation>();
            creation.m_id = 1;
            SetField(creation, "cPartList", parts);
            site.SetActive(true);
            // RefId is set after activation, so it is applied to an awake component.
            creation.RefId = 100;
            return creation;
        }

        static void Hold(int itemId)
        {
            // Puts one of the item on the item bar and selects the slot holding it, then runs one
            // frame before the caller acts with it.
            Player.Self.bag.AddItemToItembar(itemId, 1, false);
            Player.Self.SetItembarIndex(Array.FindIndex(Player.Self.bag.itemBar.itemBarItems, item => item != null && item.ItemDataId == itemId));
            EngineLoop.Tick(0.02f);
        }

        [Fact]
        public void ACreationSiteTakesItsPartsFromThePlayersHandAndIsPickedUpWhenComplete()
        {
            using (new StartedGame())
            {
                ScenarioModule.Self.LoadScenario(Scenes.Main);
                EngineLoop.Tick(0.02f);
                // The site is placed two units in front of the player, where the attack action
                // below reaches it.
                SceneItemCreation site = CreationSite(Player.Self.GamePos + Player.Self.actor.Forward * 2);
                List<int> pickedUp = new List<int>();
                site.PickupEvent += (refId, id) => pickedUp.Add(refId);
                EngineLoop.Tick(0.02f);
                Assert.Same(site, SceneItemManager.Self.GetCreationItem(1));

                // Each part is placed by holding its item and attacking; the item leaves the bag
                // each time.
                Hold(1500000);
                Assert.True(InteractBtnMgr.Self.TryDoAction(ActionType.ActionAttack));
                Assert.Equal(0, Player.Self.bag.GetItemCount(1500000));
                Hold(2000001);
                Assert.True(InteractBtnMgr.Self.TryDoAction(ActionType.ActionAttack));
                Assert.Equal(0, Player.Self.bag.GetItemCount(2000001));
                // After 2.5 s of frames the interact action picks up the completed site, and 1 s
                // later the pickup has finished.
                for (int i = 0; i < 25; i++)
                {
                    EngineLoop.Tick(0.1f);
                }
                Assert.True(InteractBtnMgr.Self.TryDoAction(ActionType.ActionInteract));
                for (int i = 0; i < 10; i++)
                {
                    EngineLoop.Tick(0.1f);
                }
                // The pickup event reports ref id 100, one 1500000 lands in the bag, and the site
                // is destroyed and no longer registered under id 1.
                Assert.Equal(new List<int> { 100 }, pickedUp);
                Assert.Equal(1, Player.Self.bag.GetItemCount(1500000));
                Assert.True(site == null);
                Assert.Null(SceneItemManager.Self.GetCreationItem(1));
            }
        }

        // A creation board as the scene holds it, with the anchor its blueprint hangs on.
        static SceneItemCreationBoard CreationBoard()
        {
            // Inactive during setup for the same reason as the creation site: the board wakes with
            // its id and blueprint anchor already set.
            GameObject obj = new GameObject("Board");
            obj.SetActive(false);
            obj.AddComponent<PlayerTarget>();
            GameObject anchor = new GameObject("Blueprint");
            anchor.transform.SetParent(obj.transform, false);
            SceneItemCreationBoard board = obj.AddComponent<SceneItemCreationBoard>();
            board.m_id = 2;
            SetField(board, "blueprintTrans", anchor.transform);
            obj.SetActive(true);
            // One frame after activation registers the board before it is returned.
            EngineLoop.Tick(0.02f);
            return board;
        }

        [Fact]
        public void AnEmptyCreationBoardAsksForTheBlueprintBookAndKeepsTheBlueprintPutUp()
        {
            using (new StartedGame())
            {
                ScenarioModule.Self.LoadScenario(Scenes.Main);
                EngineLoop.Tick(0.02f);
                SceneItemCreationBoard board = CreationBoard();
                List<int> put = new List<int>();
                SceneItemManager.Self.PutOnBlueprint += put.Add;
                List<object[]> book = new List<object[]>();
                MessageManager.Instance.Subscribe("SynthesisBookForCreation", book.Add);

                board.GetComponent<PlayerTarget>().DoObjectAction();
                // The first argument of the published message is the board's id, 2.
                Assert.Equal(2, (int)book[0][0]);
                // The book's screen puts up the blueprint chosen.
                board.SetBlueprint(CreationRefData.GetRefData(100));
                // Putting up creation 100 raises PutOnBlueprint with 2000001, and one blueprint
                // object hangs under the anchor.
                Assert.Equal(new List<int> { 2000001 }, put);
                Assert.True(board.HasBlueprint);
                Assert.Equal(2000001, board.BlueprintItemId);
                Assert.Equal(1, board.BlueprintTrans.childCount);

                // After save, destruction of the board and load, a new board with the same id
                // reads back creation 100 and its hung blueprint.
                Singleton<Archive>.Instance.SaveCurPlayer();
                Object.Destroy(board.gameObject);
                EngineLoop.Tick(0f);
                Singleton<Archive>.Instance.LoadCurPlayer();
                board = CreationBoard();
                Assert.Equal(100, board.CreationRefId);
                Assert.Equal(1, board.BlueprintTrans.childCount);
                // Taking the blueprint back clears HasBlueprint and removes the hung object after
                // a frame.
                board.GetBackBlueprint();
                EngineLoop.Tick(0f);
                Assert.False(board.HasBlueprint);
                Assert.Equal(0, board.BlueprintTrans.childCount);
            }
        }

        [Fact]
        public void TransferTargetsTakeTheNextIdAndKeepWhereTheConsoleMovesThemThroughTheSave()
        {
            using (new StartedGame())
            {
                ScenarioModule.Self.LoadScenario(Scenes.Main);
                EngineLoop.Tick(0.02f);
                SceneItemManager items = SceneItemManager.Self;
                // One kit goes on the item bar and a second into the bag, and the two creations
                // consume both.
                Hold(2050001);
                Player.Self.bag.AddItem(2050001, 1, false);
                Player.Self.GamePos = new Vector3(4, 0, 4);
                items.CreateTransferTarget();
                items.CreateTransferTarget();
                Assert.Equal(0, Player.Self.bag.GetItemCount(2050001));
                // Ids start at 0; the first target stands where the player was, and the second can
                // be used for transfer.
                SceneItem first = items.GetSceneItem(SceneItemType.TransferTarget, 0);
                Assert.Equal(new Vector3(4, 0, 4), first.Pos);
                Assert.True(items.GetSceneItem(SceneItemType.TransferTarget, 1).CanTransfer());
                // Creating a transfer target under an id that is already in use returns null.
                Assert.Null(items.Create(SceneItemType.TransferTarget, 1, "Mission/SceneItem_TransferTarget", Scenes.Main, Vector3.zero, Vector3.zero, string.Empty));

                // The command moves target 0 into PlayerHome at (1, 2, 3) with a 90 degree turn;
                // since that is not the loaded scene, the target is deactivated.
                Assert.True(Cmd.Self.Execute("SetSceneItemPosRot 13 0 PlayerHome 1 2 3 0 90 0"));
                Assert.False(first.gameObject.activeSelf);
                // Both the new scene and position of target 0 survive the save and load, and
                // target 1 stays active in the main scene.
                Singleton<Archive>.Instance.SaveCurPlayer();
                Singleton<Archive>.Instance.LoadCurPlayer();
                EngineLoop.Tick(0f);
                first = items.GetSceneItem(SceneItemType.TransferTarget, 0);
                Assert.Equal(new Vector3(1, 2, 3), first.Pos);
                Assert.Equal("PlayerHome", first.SceneName);
                Assert.False(first.gameObject.activeSelf);
                Assert.True(items.GetSceneItem(SceneItemType.TransferTarget, 1).gameObject.activeSelf);
                // After the reload the next creation takes id 2, one above the highest id in use,
                // for three targets.
                items.CreateTransferTarget();
                Assert.Equal(3, items.GetItemCount(SceneItemType.TransferTarget));
                Assert.NotNull(items.GetSceneItem(SceneItemType.TransferTarget, 2));
            }
        }

        static List<Actor> Actors(int tmpltId)
        {
            List<Actor> found = new List<Actor>();
            // Traversal is given an add callback and a filter, so only actors of the given
            // template end up in the list.
            ActorMgr.Self.Traversal(found.Add, a => a.tmpltId == tmpltId);
            return found;
        }

        [Fact]
        public void ASpawnBoxKeepsItsAnimalsInTheirSeasonAndHoursAndThinsThemOutAfter()
        {
            using (new StartedGame())
            {
                ScenarioModule.Self.LoadScenario(Scenes.Main);
                EngineLoop.Tick(0.02f);
                // Day 3 of month 1 at 8:00, with the player standing at the box's centre.
                TimeManager.Self.SetDateTime(new GameDateTime(1, 1, 3, 8, 0, 0), false, TimeManager.JumpingType.Test);
                Player.Self.GamePos = new Vector3(0, 0, 10);
                GameObject area = new GameObject("Chickens");
                // The box is inactive while its fields are set, so it starts with the species
                // list, counts and size already in place.
                area.SetActive(false);
                area.transform.position = new Vector3(0, 0, 10);
                SpawnBox_Animal box = area.AddComponent<SpawnBox_Animal>();
                box.animalString = "3100001";
                box.minCount = 2;
                box.maxCount = 3;
                box.size = new Vector3(10, 2, 10);
                area.SetActive(true);
                EngineLoop.Tick(0.1f);
                EngineLoop.Tick(0.1f);
                EngineLoop.Tick(0.1f);
                // Three frames spawn the minimum of 2; after 6 s more it has filled up to the
                // maximum of 3.
                Assert.Equal(2, Actors(3100001).Count);
                for (int i = 0; i < 60; i++)
                {
                    EngineLoop.Tick(0.1f);
                }
                List<Actor> chickens = Actors(3100001);
                Assert.Equal(3, chickens.Count);
                Assert.All(chickens, c => Assert.Equal(3, c.factionId));
                // Every spawned animal is in faction 3 and inside the box: centre z = 10 and depth
                // 10 give the range 5 to 15.
                Assert.All(chickens, c => Assert.InRange(c.gamePos.z, 5f, 15f));

                // At 19:00 the three animals remain for 6 s while the player is still beside the
                // box.
                TimeManager.Self.SetDateTime(new GameDateTime(1, 1, 3, 19, 0, 0), false, TimeManager.JumpingType.Test);
                for (int i = 0; i < 60; i++)
                {
                    EngineLoop.Tick(0.1f);
                }
                Assert.Equal(3, Actors(3100001).Count);
                // With the player moved 50 units away, 21 s later no animal of the template is
                // left.
                Player.Self.GamePos = new Vector3(0, 0, 60);
                for (int i = 0; i < 210; i++)
                {
                    EngineLoop.Tick(0.1f);
                }
                Assert.Empty(Actors(3100001));
            }
        }

        [Fact]
        public void AHotAreaAgentHidesItsObjectWhileThePlayerIsFarCheckingAtItsInterval()
        {
            using (new StartedGame())
            {
                ScenarioModule.Self.LoadScenario(Scenes.Main);
                // The player starts at x = 80, 20 from the lamp at x = 100 and inside the 30-unit
                // distance, so the lamp stays shown.
                Player.Self.GamePos = new Vector3(80, 0, 0);
                EngineLoop.Tick(0.02f);
                GameObject lamp = new GameObject("Lamp");
                lamp.transform.position = new Vector3(100, 0, 0);
                GameObjHotAreaAgent agent = lamp.AddComponent<GameObjHotAreaAgent>();
                SetField(agent, "distance", 30f);
                SetField(agent, "interval", 1f);
                EngineLoop.Tick(0.1f);
                EngineLoop.Tick(0.1f);
                Assert.True(lamp.activeSelf);

                // At the origin the player is 100 away, but after 0.5 s the lamp is still shown;
                // it is hidden only after the 1 s interval has passed, here after 1.1 s in all.
                Player.Self.GamePos = new Vector3(0, 0, 0);
                EngineLoop.Tick(0.5f);
                Assert.True(lamp.activeSelf);
                EngineLoop.Tick(0.5f);
                EngineLoop.Tick(0.1f);
                Assert.False(lamp.activeSelf);

                // Back within 25 units, the lamp stays hidden for 0.1 s and is shown again once
                // the next interval check runs.
                Player.Self.GamePos = new Vector3(75, 0, 0);
                EngineLoop.Tick(0.1f);
                Assert.False(lamp.activeSelf);
                EngineLoop.Tick(1f);
                Assert.True(lamp.activeSelf);

                // Gone, it leaves the module, whose later checks don't reach it.
                Object.Destroy(lamp);
                // The empty frame completes the destruction before the later ticks run their
                // checks.
                EngineLoop.Tick(0f);
                Player.Self.GamePos = Vector3.zero;
                EngineLoop.Tick(1f);
                EngineLoop.Tick(1f);
            }
        }

        [Fact]
        public void ARollingRockHurtsAndKnocksBackOnlyThePlayer()
        {
            using (new StartedGame())
            {
                ScenarioModule.Self.LoadScenario(Scenes.Main);
                EngineLoop.Tick(0.02f);
                GameObject rockObj = new GameObject("Rock");
                // The rock starts 100 units up, away from every actor.
                rockObj.transform.position = Vector3.up * 100f;
                rockObj.AddComponent<SphereCollider>().isTrigger = true;
                SetField(rockObj.AddComponent<RollRock>(), "dmg", 5f);
                EngineLoop.Tick(0.02f);
                // After one frame the rock has been moved to layer 23 and has a Rigidbody, neither
                // of which the fact added.
                Assert.Equal(23, rockObj.layer);
                Assert.NotNull(rockObj.GetComponent<Rigidbody>());

                // It rolls over a villager, then over the player.
                Actor player = Player.Self.actor;
                Actor villager = ActorMgr.Self.CreateActor(702, 4000001, Scenes.Main, false);
                // The villager stands 10 units to the player's right, so the rock over it is away
                // from the player.
                villager.gamePos = player.gamePos + Vector3.right * 10f;
                float playerHp = player.hp, villagerHp = villager.hp;
                rockObj.transform.position = villager.gamePos;
                EngineLoop.Tick(0.05f);
                // Under the villager the rock changes nothing; under the player it lowers the
                // player's health and starts the Repulse action.
                Assert.Equal(villagerHp, villager.hp);
                rockObj.transform.position = player.gamePos;
                EngineLoop.Tick(0.05f);
                Assert.True(player.hp < playerHp);
                Assert.True(player.IsActionRunning(Cyrivan.ACT.ACType.Repulse));
            }
        }

        [Fact]
        public void ARotatingPartTurnsToItsAngleStopsAndTurnsBackWhenStartedAgain()
        {
            // No game scope is opened; the component runs with only the engine loop, and the gate
            // is destroyed at the end.
            GameObject gate = new GameObject("Gate");
            GameObject wing = new GameObject("Wing");
            wing.transform.SetParent(gate.transform, false);
            RotateToTargetAngle rotate = gate.AddComponent<RotateToTargetAngle>();
            rotate.rotTarget = wing.transform;
            rotate.targetAngle = new Vector3(0, 90, 0);
            // Up to 100 frames of 0.05 s, 5 s in all, stopping as soon as the component disables
            // itself on arrival.
            for (int i = 0; i < 100 && rotate.enabled; i++)
            {
                EngineLoop.Tick(0.05f);
            }
            Assert.False(rotate.enabled);
            // The wing ends within a degree below 90 on y.
            Assert.InRange(wing.transform.localEulerAngles.y, 89f, 90f);

            // The saved state is taken at 90 degrees; enabling again turns the wing back to 0.
            MemoryStream save = new MemoryStream();
            ((Cyrivan.ArchiveNs.ISerializable)rotate).Serialize(new BinaryWriter(save));
            rotate.enabled = true;
            for (int i = 0; i < 100 && rotate.enabled; i++)
            {
                EngineLoop.Tick(0.05f);
            }
            Assert.False(rotate.enabled);
            Assert.InRange(wing.transform.localEulerAngles.y, 0f, 1f);

            // Loading the state saved at 90 puts the wing back there at once, and the next start
            // moves it below 89, toward 0.
            save.Position = 0;
            ((Cyrivan.ArchiveNs.ISerializable)rotate).Deserialize(new BinaryReader(save));
            Assert.InRange(wing.transform.localEulerAngles.y, 89f, 90f);
            rotate.enabled = true;
            EngineLoop.Tick(0.05f);
            Assert.True(wing.transform.localEulerAngles.y < 89f);

            // A negative angle is reached too, and the way back from it is the short one.
            for (int i = 0; i < 100 && rotate.enabled; i++)
            {
                EngineLoop.Tick(0.05f);
            }
            // localEulerAngles reports y between 0 and 360, so a target of -90 reads as 270 to
            // 271.
            rotate.targetAngle = new Vector3(0, -90, 0);
            rotate.enabled = true;
            for (int i = 0; i < 100 && rotate.enabled; i++)
            {
                EngineLoop.Tick(0.05f);
            }
            Assert.False(rotate.enabled);
            Assert.InRange(wing.transform.localEulerAngles.y, 270f, 271f);
            // Starting again from -90, the first frame raises y above 271, turning back toward 0
            // through the short 90 degrees rather than down through 180.
            rotate.enabled = true;
            EngineLoop.Tick(0.05f);
            Assert.True(wing.transform.localEulerAngles.y > 271f);
            Object.Destroy(gate);
            EngineLoop.Tick(0f);
        }

        [Fact]
        public void APassPathSendsACompanionAlongTheSectionLeadingToThePlayersNode()
        {
            using (new StartedGame())
            {
                // No scenario is loaded here; two frames run before the bridge is built.
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                // The bridge's trigger over its three nodes' triggers, ten apart along x.
                GameObject bridge = new GameObject("Bridge");
                BoxCollider span = bridge.AddComponent<BoxCollider>();
                span.isTrigger = true;
                // The bridge trigger spans x from -5 to 25; nodes at 0, 10 and 20, each 6 wide,
                // cover -3 to 3, 7 to 13 and 17 to 23.
                span.center = new Vector3(10, 0, 0);
                span.size = new Vector3(30, 10, 10);
                PassPathGear gear = bridge.AddComponent<PassPathGear>();
                PassNode[] nodes = new PassNode[3];
                for (int i = 0; i < 3; i++)
                {
                    GameObject node = new GameObject("Node" + i);
                    node.transform.SetParent(bridge.transform, false);
                    node.transform.localPosition = new Vector3(10 * i, 0, 0);
                    BoxCollider box = node.AddComponent<BoxCollider>();
                    box.isTrigger = true;
                    box.size = new Vector3(6, 10, 10);
                    nodes[i] = node.AddComponent<PassNode>();
                    // Each node gets two children, named Next and Last, holding Bezier paths; the
                    // assertions read them back through the node's Next and Last.
                    foreach (string path in new[] { "Next", "Last" })
                    {
                        GameObject child = new GameObject(path);
                        child.transform.SetParent(node.transform, false);
                        child.AddComponent<WhiteCat.Paths.BezierPath>();
                    }
                }
                Actor companion = ActorMgr.Self.CreateActor(703, 4000001, Scenes.Main, false);

                // Both on the bridge between its nodes, then the player on the middle node.
                Player.Self.GamePos = new Vector3(5, 0, 0);
                companion.gamePos = new Vector3(15, 0, 0);
                EngineLoop.Tick(0.05f);
                Assert.True(gear.HavePlayer);
                Assert.Same(gear, companion.GearInfo.passGear);
                Assert.Null(gear.GetNextPath(companion));
                // At x = 10 the player stands in node 1.
                Player.Self.GamePos = new Vector3(10, 0, 0);
                EngineLoop.Tick(0.05f);
                Assert.Equal(1, gear.GetPlayerNodeIndex());

                // The companion on the last node goes back, on the first forward, on the player's
                // node nowhere.
                companion.gamePos = new Vector3(19, 0, 0);
                EngineLoop.Tick(0.05f);
                Assert.Same(nodes[2].Last, gear.GetNextPath(companion));
                companion.gamePos = new Vector3(0, 0, 0);
                EngineLoop.Tick(0.05f);
                Assert.Same(nodes[0].Next, gear.GetNextPath(companion));
                Assert.False(gear.IsInPlayerNode(companion));
                // In the player's own node there is no path to take.
                companion.gamePos = new Vector3(10, 0, 0);
                EngineLoop.Tick(0.05f);
                Assert.True(gear.IsInPlayerNode(companion));
                Assert.Null(gear.GetNextPath(companion));
            }
        }

        [Fact]
        public void AReflectionProbeNearTheCameraRefreshesOnceAnHourAndWhenEntered()
        {
            using (new StartedGame())
            {
                EngineLoop.Tick(0.02f);
                Vector3 eye = Camera.main.transform.position;
                ReflectionProbeCtr near = new GameObject("Probe").AddComponent<ReflectionProbeCtr>();
                // One probe 50 units from the camera and one 500 away.
                near.transform.position = eye + new Vector3(50, 0, 0);
                ReflectionProbeCtr far = new GameObject("FarProbe").AddComponent<ReflectionProbeCtr>();
                far.transform.position = eye + new Vector3(500, 0, 0);
                BoxCollider box = near.GetComponent<BoxCollider>();
                // The probe adds a trigger BoxCollider sized like the probe itself.
                Assert.True(box.isTrigger);
                Assert.Equal(near.GetComponent<ReflectionProbe>().size, box.size);

                // A refresh takes the probe's size again: that shows when it ran.
                near.GetComponent<ReflectionProbe>().size = Vector3.one * 20;
                far.GetComponent<ReflectionProbe>().size = Vector3.one * 20;
                TimeManager.Self.JumpToTime(new GameDateTime(1, 1, 1, 9, 0, 0), TimeManager.JumpingType.System);
                // The jump to 9:00 refreshes only the near probe; the far one keeps a 10-unit box,
                // the probe's size before it was changed.
                Assert.Equal(Vector3.one * 20, box.size);
                Assert.Equal(Vector3.one * 10, far.GetComponent<BoxCollider>().size);

                // The player walks into it: not twice in one hour.
                near.GetComponent<ReflectionProbe>().size = Vector3.one * 30;
                Player.Self.GamePos = near.transform.position;
                EngineLoop.Tick(0.05f);
                Assert.Equal(Vector3.one * 20, box.size);
                // The next hour's jump refreshes to 30.
                TimeManager.Self.JumpToTime(new GameDateTime(1, 1, 1, 10, 0, 0), TimeManager.JumpingType.System);
                Assert.Equal(Vector3.one * 30, box.size);
                near.GetComponent<ReflectionProbe>().size = Vector3.one * 40;
                // At 11:00, set without a jump, the player steps 50 units out and back in, and
                // that entry refreshes the box to 40.
                TimeManager.Self.SetDateTime(new GameDateTime(1, 1, 1, 11, 0, 0), false, TimeManager.JumpingType.Test);
                Player.Self.GamePos += Vector3.right * 50;
                EngineLoop.Tick(0.05f);
                Player.Self.GamePos = near.transform.position;
                EngineLoop.Tick(0.05f);
                Assert.Equal(Vector3.one * 40, box.size);
            }
        }

        [Fact]
        public void GrassChunksFarFromTheCameraAreHiddenAndWinterHidesThemAll()
        {
            using (new StartedGame())
            {
                EngineLoop.Tick(0.02f);
                Camera eye = Camera.main;
                GameObject terrain = new GameObject("Terrain");
                terrain.AddComponent<Terrain>();
                GrassLodMgr lod = terrain.AddComponent<GrassLodMgr>();
                MeshRenderer[] chunks = new MeshRenderer[2];
                for (int i = 0; i < 2; i++)
                {
                    GameObject chunk = new GameObject("Grass1_" + i);
                    chunk.transform.SetParent(terrain.transform, false);
                    // Chunks at x + 10 and x + 200 from the camera, both 10 forward along z.
                    chunk.transform.position = eye.transform.position + new Vector3(10 + 190 * i, 0, 10);
                    chunks[i] = chunk.AddComponent<MeshRenderer>();
                    chunks[i].sharedMaterial = new Material((Shader)null);
                    lod.AddGrassChunk(chunks[i]);
                }
                EngineLoop.Tick(0.02f);
                // The renderer culls the main camera's view each frame.
                Camera.onPreCull(eye);
                for (int i = 0; i < 6; i++)
                {
                    EngineLoop.Tick(0.1f);
                }
                // After 0.6 s the near chunk is drawn, the far one is not, the near chunk's edge
                // length is 15, and a Camera4grass camera exists under the terrain.
                Assert.True(chunks[0].enabled);
                Assert.False(chunks[1].enabled);
                Assert.Equal(15f, chunks[0].sharedMaterial.GetFloat("_EdgeLength"));
                Assert.NotNull(terrain.transform.Find("Camera4grass").GetComponent<Camera>());

                // Moved to (100, 0, -100), about 141 units away, the second chunk is drawn again
                // after 0.6 s.
                chunks[1].transform.position = eye.transform.position + new Vector3(100, 0, -100);
                for (int i = 0; i < 6; i++)
                {
                    EngineLoop.Tick(0.1f);
                }
                Assert.True(chunks[1].enabled);

                // On the first day of month 4 both chunks are hidden whatever their distance.
                TimeManager.Self.SetDateTime(new GameDateTime(1, 4, 1, 12, 0, 0), false, TimeManager.JumpingType.Test);
                for (int i = 0; i < 6; i++)
                {
                    EngineLoop.Tick(0.1f);
                }
                Assert.False(chunks[0].enabled);
                Assert.False(chunks[1].enabled);
            }
        }

        [Fact]
        public void GrassIsCutInARectangleOfItsChunksAndASortIsHiddenAndShownAgain()
        {
            GameObject terrain = new GameObject("Terrain");
            // The terrain stays inactive until the material, colour map and chunk are set, so the
            // painter wakes with them in place.
            terrain.SetActive(false);
            GrassPainter painter = terrain.AddComponent<GrassPainter>();
            painter._grassMat = new Material((Shader)null);
            painter._grassMat.SetFloat("_MaxHeight03", 1.5f);
            // A 256 by 256 colour map, fully white so every pixel starts with alpha 1.
            Texture2D colors = new Texture2D(256, 256, TextureFormat.ARGB32, false);
            Color[] full = new Color[256 * 256];
            for (int i = 0; i < full.Length; i++)
            {
                full[i] = Color.white;
            }
            colors.SetPixels(0, 0, 256, 256, full);
            GameObject chunk = new GameObject("Grass1_0");
            chunk.transform.SetParent(terrain.transform, false);
            MeshRenderer grass = chunk.AddComponent<MeshRenderer>();
            grass.sharedMaterial = new Material((Shader)null);
            grass.sharedMaterial.SetTexture("_ColorMap", colors);
            // A child not named like a grass chunk is added beside it under the terrain.
            new GameObject("Rock").transform.SetParent(terrain.transform, false);
            terrain.SetActive(true);

            // The rect from 10 to 15 clears alpha on pixels 20 to 30: (25, 25) and (20, 30) are
            // cleared, while 19 and 31 on either side keep alpha 1, so one rect unit covers two
            // pixels.
            painter.HeightenGrass(new Rect(10, 10, 5, 5), 0f);
            Assert.Equal(0f, colors.GetPixels(25, 25, 1, 1)[0].a);
            Assert.Equal(0f, colors.GetPixels(20, 30, 1, 1)[0].a);
            Assert.Equal(1f, colors.GetPixels(19, 25, 1, 1)[0].a);
            Assert.Equal(1f, colors.GetPixels(25, 31, 1, 1)[0].a);
            // A rect far outside the map has to complete without throwing.
            painter.HeightenGrass(new Rect(300, 300, 5, 5), 0f);

            // Switching sort 3 off sets the chunk's _MaxHeight03 to -99; switching it on copies
            // the painter's 1.5 back.
            painter.SetGrassDispOnOff(3, false);
            Assert.Equal(-99f, grass.sharedMaterial.GetFloat("_MaxHeight03"));
            painter.SetGrassDispOnOff(3, true);
            Assert.Equal(1.5f, grass.sharedMaterial.GetFloat("_MaxHeight03"));
            Object.Destroy(terrain);
            EngineLoop.Tick(0f);
        }

        [Fact]
        public void TheSkyBuildsItsStarFieldAndStarsFlashInViewOnlyAtNight()
        {
            using (new StartedGame())
            {
                TimeManager.Self.SetDateTime(new GameDateTime(1, 1, 1, 12, 0, 0), false, TimeManager.JumpingType.Test);
                EngineLoop.Tick(0.1f);
                EngineLoop.Tick(0.1f);
                Transform sky = Module<WeatherModule>.Self.TorroLinObj.transform;
                TorroLin.Star stars = sky.GetComponentInChildren<TorroLin.Star>();
                // The star field's mesh carries exactly 987 * 4 vertices.
                Assert.Equal(987 * 4, stars.GetComponent<MeshFilter>().mesh.vertices.Length);
                // Ten seconds at noon produce no flashing star.
                for (int i = 0; i < 100; i++)
                {
                    EngineLoop.Tick(0.1f);
                }
                Assert.Equal(0, stars.transform.childCount);

                TimeManager.Self.SetDateTime(new GameDateTime(1, 1, 1, 23, 0, 0), false, TimeManager.JumpingType.Test);
                // At 23:00 frames run until a flash appears, for at most 60 s.
                for (int i = 0; i < 600 && stars.transform.childCount == 0; i++)
                {
                    EngineLoop.Tick(0.1f);
                }
                // The flash is active, fading in, and within 45 degrees of the camera's forward
                // direction.
                TorroLin.CrossStar flash = stars.transform.GetChild(0).GetComponent<TorroLin.CrossStar>();
                Assert.True(flash.gameObject.activeSelf);
                Assert.True(flash.fade > 0);
                Vector3 toFlash = flash.transform.position - Camera.main.transform.position;
                Assert.True(Vector3.Angle(toFlash, Camera.main.transform.forward) < 45);
            }
        }

        [Fact]
        public void TreesAreShakenThriceADayAndNeitherProtectedNorFarmTreesAreTaken()
        {
            using (new StartedGame())
            {
                ScenarioModule.Self.LoadScenario(Scenes.Main);
                EngineLoop.Tick(0.02f);
                object[] tip = null;
                Singleton<TipsMgr>.Instance.TipsEvent += o => tip = o;
                TreesManager trees = Module<TreesManager>.Self;
                // Three trees at x = 10, 30 and 50, all of prototype 0.
                trees.InitTrees(new[] { Tree(new Vector3(10, 0, 0), 0), Tree(new Vector3(30, 0, 0), 0), Tree(new Vector3(50, 0, 0), 0) });
                trees.LoadNoRegrowArea(1);
                trees.SetPrototypes(new[] { new GameObject("Tree01") });

                // The player stands one unit from the tree at 30, yet nothing is focused after
                // LoadNoRegrowArea(1).
                trees.TickTrees(new Vector3(31, 0, 0));
                Assert.Null(trees.FocusTree);
                // Tree 2 can be kicked three times; the fourth kick the same day fails with a tip.
                for (int i = 0; i < 3; i++)
                {
                    Assert.True(trees.KickTree(2));
                }
                Assert.False(trees.KickTree(2));
                Assert.Equal("Nothing more falls from this tree today.", tip[0]);

                // Trees 0 and 2 are felled to stubs; unlike the first fact, where tree 0 came back
                // on the fourth morning, here it stays a stub, while tree 2 regrows and can be
                // kicked again.
                trees.ChangeHp(0, -100);
                trees.ChangeHp(2, -100);
                for (int d = 0; d < 4; d++)
                {
                    SleepTillMorning();
                }
                Assert.True(trees.IsStub(0));
                Assert.True(trees.IsTrunk(2));
                Assert.True(trees.KickTree(2));
            }
        }

        [Fact]
        public void TheConsoleFinishesOnlyTheCreationSiteThePlayerStandsAt()
        {
            using (new StartedGame())
            {
                ScenarioModule.Self.LoadScenario(Scenes.Main);
                EngineLoop.Tick(0.02f);
                // The site is 20 units ahead on z, too far for the command to reach it.
                SceneItemCreation site = CreationSite(Player.Self.GamePos + new Vector3(0, 0, 20));
                EngineLoop.Tick(0.02f);

                // The command reports success but leaves both parts unfinished, while the material
                // command gives one of each part item.
                Assert.True(Cmd.Self.Execute("CheatCreationItem"));
                Assert.Equal(new List<bool> { false, false }, site.SetStateInfo(new CreationStateDesc()).stateList);
                Assert.True(Cmd.Self.Execute("AddCreationMaterial0"));
                Assert.Equal(1, Player.Self.bag.GetItemCount(1500000));
                Assert.Equal(1, Player.Self.bag.GetItemCount(2000001));

                // Moving 19 units closer leaves the player one unit from the site, and the same
                // command then finishes both parts.
                Player.Self.GamePos += new Vector3(0, 0, 19);
                EngineLoop.Tick(0.02f);
                Assert.True(Cmd.Self.Execute("CheatCreationItem"));
                Assert.Equal(new List<bool> { true, true }, site.SetStateInfo(new CreationStateDesc()).stateList);
                // The finished site offers no part to place, and the item given earlier is still
                // in the bag.
                Assert.Null(SceneItemManager.Self.GetNearbyCreationPart());
                Assert.Equal(1, Player.Self.bag.GetItemCount(1500000));
            }
        }

        [Fact]
        public void AFinishedWorkIsPublishedOnlyWhenThePlayerSaysSoAndCanBeStartedOver()
        {
            using (new StartedGame())
            {
                ScenarioModule.Self.LoadScenario(Scenes.Main);
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                // Creation 101 picked in an empty board's blueprint book; the player at its site.
                Module<Cyrivan.NotebookSystem.BlueprintResearchManager>.Self.finishedCreationId.Add(101);
                SceneItemCreationBoard board = CreationBoard();
                // Opens the book through the board and clicks the Bg button of its first entry,
                // with a frame after each step.
                Action pickInBook = () =>
                {
                    board.GetComponent<PlayerTarget>().DoObjectAction();
                    EngineLoop.Tick(0.02f);
                    Cyrivan.UISystemNs.UIStateComm.Instance.UiRoot.GetComponentInChildren<Cyrivan.UISystemNs.SynthesisBookForCreationUI>().transform.Find("Entries").GetChild(0).Find("Bg").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                    EngineLoop.Tick(0.02f);
                };
                pickInBook();
                // Picking in the book builds a site registered under the board's id.
                SceneItemCreation site = SceneItemManager.Self.GetCreationItem(board.ID);
                // The player stands two units behind the site, facing it.
                Player.Self.GamePos = site.transform.position - Player.Self.actor.Forward * 2;
                List<int> published = new List<int>();
                site.PublishEvent += (refId, id) => published.Add(refId);
                Action<int> answer = null;
                string[] choices = null;
                // Only a choice message whose second argument is a string array is captured,
                // together with its answer callback.
                MessageManager.Instance.Subscribe("ShowDialogChoice", a => { if (a[1] is string[]) { choices = (string[])a[1]; answer = (Action<int>)a[2]; } });
                EngineLoop.Tick(0.02f);

                // The first round answers 1 and the second 0; in each, the site is finished by
                // command and the interact action after 2.5 s opens the choice.
                foreach (int choice in new[] { 1, 0 })
                {
                    Assert.True(Cmd.Self.Execute("CheatCreationItem"));
                    for (int i = 0; i < 25; i++)
                    {
                        EngineLoop.Tick(0.1f);
                    }
                    Assert.True(InteractBtnMgr.Self.TryDoAction(ActionType.ActionInteract));
                    EngineLoop.Tick(0.1f);
                    Assert.Equal(new[] { "Publish", "Start over" }, choices);
                    answer(choice);
                    for (int i = 0; i < 15; i++)
                    {
                        EngineLoop.Tick(0.1f);
                    }
                    // Answering 1, Start over, publishes nothing and leaves a part nearby, which
                    // is taken back before the next round.
                    if (choice == 1)
                    {
                        Assert.Empty(published);
                        Assert.NotNull(SceneItemManager.Self.GetNearbyCreationPart());
                        SceneItemManager.Self.GetNearbyCreationPart().DoAbortGetBack();
                    }
                }
                // Answering 0 publishes ref 101 once, clears the board's blueprint and takes the
                // site down.
                Assert.Equal(new List<int> { 101 }, published);
                Assert.False(board.HasBlueprint);
                // The published site is taken down; picked again, the blueprint builds a new one.
                Assert.Null(SceneItemManager.Self.GetCreationItem(board.ID));
                pickInBook();
                Assert.True(board.HasBlueprint);
                Assert.NotNull(SceneItemManager.Self.GetCreationItem(board.ID));
            }
        }

        // A plain scene item the scene holds (a gate, say), with its target.
        static SceneItem PlacedItem(int id)
        {
            // Unlike the other helpers, this object wakes before its type and id are set; the
            // frame after them registers it.
            GameObject obj = new GameObject("Gate" + id);
            obj.AddComponent<PlayerTarget>();
            SceneItem item = obj.AddComponent<SceneItem>();
            item.m_type = SceneItemType.Gate;
            item.m_id = id;
            EngineLoop.Tick(0.02f);
            return item;
        }

        [Fact]
        public void ScriptsSettingAnItemWhoseSceneIsNotLoadedReachItWhenItIsBuiltAgain()
        {
            using (new StartedGame())
            {
                ScenarioModule.Self.LoadScenario(Scenes.Main);
                EngineLoop.Tick(0.02f);
                SceneItemManager items = SceneItemManager.Self;
                SceneItem gate = PlacedItem(1);
                PlacedItem(2);
                Assert.True(gate.GetComponent<PlayerTarget>().GetTargetEnable());
                // Gate 1 is destroyed and unregistered, so the calls that follow target an item
                // with no object.
                Object.Destroy(gate.gameObject);
                EngineLoop.Tick(0f);
                Assert.Null(items.GetSceneItem(SceneItemType.Gate, 1));

                // Id -1 reaches every gate, and gate 2, still present, loses its target at once.
                items.SetItemInteract(SceneItemType.Gate, -1, false);
                items.SetItemShowIndicator(SceneItemType.Gate, 1, true);
                // Settings for the absent gate 1: after these three calls one Mission stack of 7
                // remains.
                items.AddOrRemoveIconStack(SceneItemType.Gate, 1, 0, 1, 7);
                items.AddOrRemoveIconStack(SceneItemType.Gate, 1, 0, 1, 7);
                items.AddOrRemoveIconStack(SceneItemType.Gate, 1, 1, 1, 7);
                Assert.False(items.GetSceneItem(SceneItemType.Gate, 2).GetComponent<PlayerTarget>().GetTargetEnable());

                // After the save and load, the rebuilt gate 1 takes on the stored settings: no
                // interaction, no target, the indicator and the single icon stack.
                Singleton<Archive>.Instance.SaveCurPlayer();
                Singleton<Archive>.Instance.LoadCurPlayer();
                gate = PlacedItem(1);
                Assert.False(gate.CanInteract);
                Assert.False(gate.GetComponent<PlayerTarget>().GetTargetEnable());
                Assert.True(gate.EnableIndicator);
                Assert.Equal(new List<IconStack> { new IconStack(HoverInfoType.Mission, 7) }, gate.IconStackList);
                // Deleting gate 1 succeeds once and fails the second time; gate 2 remains.
                Assert.True(items.DeleteSceneItem(SceneItemType.Gate, 1));
                Assert.False(items.DeleteSceneItem(SceneItemType.Gate, 1));
                Assert.Equal(1, items.GetItemCount(SceneItemType.Gate));
            }
        }

        [Fact]
        public void TheSkyStaysOffWhileAnyoneTurnsItOffUntilTheNextSceneAndTheDaysWeatherSurvivesTheSave()
        {
            byte[] save;
            List<WeatherState> month = new List<WeatherState>();
            using (new StartedGame())
            {
                WeatherModule weather = Module<WeatherModule>.Self;
                // Two turn-off tokens; the sky stays off while either is held.
                BoolTrue editor = new BoolTrue(), menu = new BoolTrue();
                weather.AddTurnOff(editor);
                weather.AddTurnOff(menu);
                Assert.False(weather.TorroLinObj.activeSelf);
                // With the editor token removed the menu token still keeps it off.
                weather.RemoveTurnOff(editor);
                ScenarioModule.Self.LoadScenario(Scenes.Main);
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                Assert.False(weather.TorroLinObj.activeSelf);
                // Removing the last token does not turn the sky on in the current scene; it comes
                // back after the next scene load.
                weather.RemoveTurnOff(menu);
                Assert.False(weather.TorroLinObj.activeSelf);
                ScenarioModule.Self.LoadScenario("PlayerHome");
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                Assert.True(weather.TorroLinObj.activeSelf);

                // The summer weather of month 2 for all 28 days, recorded before saving.
                for (int day = 1; day <= 28; day++)
                {
                    month.Add(weather.GetWeatherOfDay(Season.Summer, day, 2, 1));
                }
                Singleton<Archive>.Instance.SaveCurPlayer();
                // The save file's bytes are kept so another session can write them back.
                save = File.ReadAllBytes(Archive.CurPlayerPath);
            }
            // Another session, with its own weather seed until the save is loaded.
            using (new StartedGame())
            {
                // The directory is created before the bytes are written back, so the write does
                // not fail for want of it.
                Directory.CreateDirectory(Path.GetDirectoryName(Archive.CurPlayerPath));
                File.WriteAllBytes(Archive.CurPlayerPath, save);
                Assert.True(Singleton<Archive>.Instance.LoadCurPlayer());
                // After loading, each of the 28 days rolls the same weather as recorded, so the
                // weather seed travels with the save.
                for (int day = 1; day <= 28; day++)
                {
                    Assert.Equal(month[day - 1], Module<WeatherModule>.Self.GetWeatherOfDay(Season.Summer, day, 2, 1));
                }
            }
        }
    }
}
