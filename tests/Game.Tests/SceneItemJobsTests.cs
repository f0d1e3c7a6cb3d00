/*
 * Checks scene items by running a started game through engine ticks: a bus stop built from its
 * mark with a kit in the bag, a trip between two stops through the transport map, a creation site
 * raised at a board and finished with held items, and an older save written by hand whose bus
 * stop's icon count loads as chained icons. Each test runs inside a StartedGame using block and
 * moves the game on only through EngineLoop.Tick. Helpers build the scene objects by hand, adding
 * PlayerTarget so the player can act on them, and set a non-public field by reflection where a
 * component needs one. The order of steps matters: components are added, a tick lets the loop run
 * them, and only then does the player act.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Cyrivan;
using Cyrivan.ArchiveNs;
using Cyrivan.InputSolutionNs;
using Cyrivan.NotebookSystem;
using Cyrivan.ModuleNs;
using Cyrivan.ScenarioNs;
using Cyrivan.UISystemNs;
using Fenbemex;
using InControl;
using RensaTia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    // The scene items the player builds and uses: bus stops, creation sites.
    public class SceneItemJobsTests
    {
        /// <summary>
        /// Runs n frames of dt seconds each; for example, Ticks(4, 0.5f) moves play on two seconds
        /// in four steps.
        /// </summary>
        static void Ticks(int n, float dt = 0.02f)
        {
            for (int i = 0; i < n; i++)
            {
                EngineLoop.Tick(dt);
            }
        }

        // A bus stop's mark as the scene holds it, built with the kit in the bag.
        static SceneItemCreatorItem BuildBusStop(int id, Vector3 pos)
        {
            GameObject markObj = new GameObject("BusStopMark" + id);
            markObj.transform.position = pos;
            // PlayerTarget is what DoObjectAction is later called on, so the mark needs it before
            // the player can use it.
            markObj.AddComponent<PlayerTarget>();
            SceneItemCreatorMark mark = markObj.AddComponent<SceneItemCreatorMark>();
            // The mark is typed as a bus stop mark, and the create fields set below tell it which
            // item, model and item type it builds.
            mark.m_type = SceneItemType.BusStopMark;
            mark.m_id = id;
            mark.createItemId = SceneItemConstants.BusStop_ItemId;
            mark.createItemModel = SceneItemConstants.BusStop_modelPath;
            mark.createItemType = SceneItemType.BusStop;
            // One frame runs the new components before the kit goes into the bag and the player
            // acts on the mark.
            EngineLoop.Tick(0.02f);
            Player.Self.bag.AddItem(SceneItemConstants.BusStop_ItemId, 1, false);
            // Acting on the mark while the kit is in the bag starts the build.
            markObj.GetComponent<PlayerTarget>().DoObjectAction();
            // Four half-second frames, two seconds of play, pass before the finished stop is
            // looked up.
            Ticks(4, 0.5f);
            // The stop is registered under its mark's id; the cast expects the manager to hand
            // back a SceneItemCreatorItem for BusStop.
            return (SceneItemCreatorItem)SceneItemManager.Self.GetSceneItem(SceneItemType.BusStop, id);
        }

        [Fact]
        public void ABusStopBuiltFromItsMarkTakesThePlayerToAnotherStopAndPlayResumes()
        {
            using (new StartedGame())
            {
                Ticks(2);
                // The first stop stands two units beside the player so he can reach it; the second
                // is far off at (200, 50, -100).
                SceneItemCreatorItem here = BuildBusStop(1, Player.Self.GamePos + new Vector3(2, 0, 0));
                SceneItemCreatorItem there = BuildBusStop(2, new Vector3(200, 50, -100));
                // The clock is read before the trip so the test can show that travelling costs
                // game time.
                GameDateTime before = TimeManager.Self.DateTime;

                // Using a built stop opens the standalone transport map.
                here.GetComponent<PlayerTarget>().DoObjectAction();
                Ticks(2);
                Assert.Equal(UIStateMgr.StateType.MapStandAlone, UIStateMgr.Instance.currentState.type);
                TransportMapViewer map = UIStateComm.Instance.UiRoot.GetComponentInChildren<TransportMapViewer>();
                // The player clicks the other stop's icon.
                MapIconInteractTransfer stop = Array.Find(map.GetComponentsInChildren<MapIconInteractTransfer>(),
                    it => typeof(MapIconInteractTransfer).GetField("imap", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(it) == (object)there.GetComponent<SceneItemTransfer_IMap>());
                // The far stop's icon was picked by comparing each icon's non-public imap field
                // with that stop's SceneItemTransfer_IMap component; the click is passed null
                // event data.
                stop.OnPointerClick(null);
                Ticks(2);
                // Unity's overloaded equality makes a destroyed viewer compare equal to null, so
                // this shows the map closed.
                Assert.True(map == null);
                // The trip plays as a cut scene.
                Assert.Equal(UIStateMgr.StateType.CutScene, UIStateMgr.Instance.currentState.type);
                // Sixty frames of 0.02 s, 1.2 s of play, let the cut scene run to its end.
                Ticks(60);

                // The player ends up within 0.1 units of the far stop.
                Assert.True((Player.Self.GamePos - there.Pos).magnitude < 0.1f);
                // More than nine in-game minutes have passed since the time read before the trip.
                Assert.True(TimeManager.Self.DateTime > before.AddMinutes(9));
                // After the trip the UI state, the input solution and the clock are all back to
                // normal play.
                Assert.Equal(UIStateMgr.StateType.Play, UIStateMgr.Instance.currentState.type);
                Assert.Equal(SolutionType.Gaming, InputSolutionModule.Self.Current);
                Assert.False(TimeManager.Self.TimeStoped);
            }
        }

        // A creation board as the scene holds it, with the anchor its blueprint hangs on.
        static SceneItemCreationBoard CreationBoard(Vector3 pos)
        {
            GameObject obj = new GameObject("Board");
            // The object stays inactive while it is set up, so Unity does not wake the board
            // component until blueprintTrans has been set.
            obj.SetActive(false);
            obj.transform.position = pos;
            obj.AddComponent<PlayerTarget>();
            GameObject anchor = new GameObject("Blueprint");
            anchor.transform.SetParent(obj.transform, false);
            SceneItemCreationBoard board = obj.AddComponent<SceneItemCreationBoard>();
            // The board's ID is what the creation site is later looked up by.
            board.m_id = 2;
            // blueprintTrans is non-public, so reflection points it at the child anchor made
            // above.
            typeof(SceneItemCreationBoard).GetField("blueprintTrans", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(board, anchor.transform);
            obj.SetActive(true);
            EngineLoop.Tick(0.02f);
            return board;
        }

        /// <summary>
        /// Puts one of the item on the item bar and selects its slot, as a player holding it would.
        /// </summary>
        static void Hold(int itemId)
        {
            Player.Self.bag.AddItemToItembar(itemId, 1, false);
            // The slot is the first non-null bar entry with this item id.
            Player.Self.SetItembarIndex(Array.FindIndex(Player.Self.bag.itemBar.itemBarItems, item => item != null && item.ItemDataId == itemId));
            EngineLoop.Tick(0.02f);
        }

        [Fact]
        public void ACreationSiteBuiltAtItsBoardIsFinishedInPlayAndGivesItsItemUsingUpTheBlueprint()
        {
            using (new StartedGame())
            {
                Ticks(2);
                // Creation 100 is marked as researched, so the blueprint book has an entry for it;
                // the site's RefId is checked to be 100 below.
                BlueprintResearchManager.Self.finishedCreationId.Add(100);
                // The board goes two units ahead of the player, within reach.
                Vector3 boardPos = Player.Self.GamePos + Player.Self.actor.Forward * 2;
                SceneItemCreationBoard board = CreationBoard(boardPos);

                // The empty board opens the blueprint book; its entry puts creation 100 up and builds its site.
                board.GetComponent<PlayerTarget>().DoObjectAction();
                Ticks(2);
                SynthesisBookForCreationUI book = UIStateComm.Instance.UiRoot.GetComponentInChildren<SynthesisBookForCreationUI>();
                // The first entry's Bg button is clicked, which puts creation 100 up on the board
                // and builds its site.
                book.transform.Find("Entries").GetChild(0).Find("Bg").GetComponent<Button>().onClick.Invoke();
                Ticks(2);
                // The site is found through the board's ID.
                SceneItemCreation site = SceneItemManager.Self.GetCreationItem(board.ID);
                Assert.Equal(100, site.RefId);

                // The board in use, its blueprint up, until Esc.
                board.GetComponent<PlayerTarget>().DoObjectAction();
                Ticks(2);
                Assert.Equal(UIStateMgr.StateType.CreationBoard, UIStateMgr.Instance.currentState.type);
                Assert.Equal(SolutionType.CreationBoardUI, InputSolutionModule.Self.Current);
                // Esc is held for one frame and then released; two more frames let the UI go back
                // to play.
                InputManager.SetKey(Key.Escape, true);
                Ticks(1);
                InputManager.SetKey(Key.Escape, false);
                Ticks(2);
                Assert.Equal(UIStateMgr.StateType.Play, UIStateMgr.Instance.currentState.type);

                // A load brings them back (the scene its board); at the site, in front of the board,
                // the player sets its parts and picks up the work.
                Singleton<Archive>.Instance.SaveCurPlayer();
                // The board is destroyed before the load, and a new one is built at the same spot
                // afterwards, as the scene would hold it.
                Object.Destroy(board.gameObject);
                // A zero-length frame lets Unity carry out the deferred Destroy.
                EngineLoop.Tick(0f);
                Assert.True(Singleton<Archive>.Instance.LoadCurPlayer());
                board = CreationBoard(boardPos);
                site = SceneItemManager.Self.GetCreationItem(board.ID);
                // The player stands one unit back from the site along the board's facing, where
                // the site can be worked.
                Player.Self.GamePos = site.transform.position - board.transform.forward;
                // Each held item is used with the attack action on the site, the first part and
                // then the second.
                Hold(1500000);
                Assert.True(InteractBtnMgr.Self.TryDoAction(ActionType.ActionAttack));
                Hold(2000001);
                Assert.True(InteractBtnMgr.Self.TryDoAction(ActionType.ActionAttack));
                // Twenty-five frames of 0.1 s, 2.5 s of work, pass before the interact action
                // collects the result.
                Ticks(25, 0.1f);
                Assert.True(InteractBtnMgr.Self.TryDoAction(ActionType.ActionInteract));
                Ticks(10, 0.1f);
                // The finished site has given one of item 1500000, been destroyed, and used up the
                // board's blueprint.
                Assert.Equal(1, Player.Self.bag.GetItemCount(1500000));
                Assert.True(site == null);
                Assert.False(board.HasBlueprint);
            }
        }

        // A save from before hover infos: its bus stop counted three icons and held nothing after each.
        [Fact]
        public void AnOlderSavesItemKeepsOneChainedIconForEachIconItCountedAndLosesOneAtEachRemove()
        {
            using (new StartedGame())
            {
                // A save of the Main scene is made first so that its file layout can be rewritten.
                ScenarioModule.Self.LoadScenario(Scenes.Main);
                Ticks(2);
                Singleton<Archive>.Instance.SaveCurPlayer();
                string path = Archive.CurPlayerPath;
                // The test reads the archive as an int header and a part count, then for each part
                // a name string and a length-prefixed block of bytes.
                BinaryReader r = new BinaryReader(new MemoryStream(File.ReadAllBytes(path)));
                MemoryStream file = new MemoryStream();
                BinaryWriter w = new BinaryWriter(file);
                w.Write(r.ReadInt32());
                int count = r.ReadInt32();
                w.Write(count);
                for (int i = 0; i < count; i++)
                {
                    string name = r.ReadString();
                    byte[] part = r.ReadBytes(r.ReadInt32());
                    // Only the scene item manager's part is replaced; every other part is copied
                    // through unchanged.
                    if (name == typeof(SceneItemManager).FullName)
                    {
                        MemoryStream old = new MemoryStream();
                        BinaryWriter o = new BinaryWriter(old);
                        // The replacement is written field by field in the older item layout: one
                        // bus stop with id 7 in Main, whose icon count of 3 the load must turn
                        // into chained icons.
                        o.Write(SceneItemConstants.Version_000);
                        o.Write(1);
                        o.Write(true);
                        o.Write(Scenes.Main);
                        o.Write((int)SceneItemType.BusStop);
                        o.Write(7);
                        o.Write((int)SceneItemType.BusStop);
                        o.Write("BusStop7");
                        o.Write(SceneItemConstants.BusStop_modelPath);
                        for (int f = 0; f < 6; f++)
                        {
                            o.Write(0f);
                        }
                        o.Write(Scenes.Main);
                        o.Write(true);
                        o.Write(true);
                        o.Write(true);
                        o.Write(true);
                        o.Write((int)Cyrivan.Missions.MissionIconType.MainRunning);
                        o.Write(3);
                        o.Write(-1);
                        o.Write(string.Empty);
                        o.Write(SceneItemConstants.BusStop_ItemId);
                        // The hand-written bytes take the place of the saved part.
                        part = old.ToArray();
                    }
                    // Each part is written back with its name and length prefix, so the archive
                    // keeps the layout it was read in.
                    w.Write(name);
                    w.Write(part.Length);
                    w.Write(part);
                }
                // The rewritten bytes overwrite the player's save, which the load below reads.
                File.WriteAllBytes(path, file.ToArray());

                Assert.True(Singleton<Archive>.Instance.LoadCurPlayer());
                SceneItem stop = SceneItemManager.Self.GetSceneItem(SceneItemType.BusStop, 7);
                // The count of three becomes three chained icons on the stop.
                Assert.Equal(3, stop.IconStackList.Count);
                // Each remove that names no icon of the stop takes one chained icon.
                SceneItemManager.Self.AddOrRemoveIconStack(SceneItemType.BusStop, 7, (int)HoverInfoOrRemove.Remove, (int)HoverInfoType.Mission, 5);
                // Ids 5, 6 and 7 name no icon on the stop, yet each remove takes one chained icon:
                // three, then two, then one, then none.
                SceneItemManager.Self.AddOrRemoveIconStack(SceneItemType.BusStop, 7, (int)HoverInfoOrRemove.Remove, (int)HoverInfoType.Mission, 6);
                Assert.Single(stop.IconStackList);
                SceneItemManager.Self.AddOrRemoveIconStack(SceneItemType.BusStop, 7, (int)HoverInfoOrRemove.Remove, (int)HoverInfoType.Mission, 7);
                Assert.Empty(stop.IconStackList);
            }
        }
    }
}
