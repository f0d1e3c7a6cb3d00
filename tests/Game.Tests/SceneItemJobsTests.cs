using System;
using System.Collections.Generic;
using System.Reflection;
using Cyrivan;
using Cyrivan.InputSolutionNs;
using Cyrivan.ModuleNs;
using Cyrivan.ScenarioNs;
using Cyrivan.UISystemNs;
using Fenbemex;
using RensaTia;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    // The scene items the player builds and uses: bus stops, creation sites.
    public class SceneItemJobsTests
    {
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
            markObj.AddComponent<PlayerTarget>();
            SceneItemCreatorMark mark = markObj.AddComponent<SceneItemCreatorMark>();
            mark.m_type = SceneItemType.BusStopMark;
            mark.m_id = id;
            mark.createItemId = SceneItemConstants.BusStop_ItemId;
            mark.createItemModel = SceneItemConstants.BusStop_modelPath;
            mark.createItemType = SceneItemType.BusStop;
            EngineLoop.Tick(0.02f);
            Player.Self.bag.AddItem(SceneItemConstants.BusStop_ItemId, 1, false);
            markObj.GetComponent<PlayerTarget>().DoObjectAction();
            Ticks(4, 0.5f);
            return (SceneItemCreatorItem)SceneItemManager.Self.GetSceneItem(SceneItemType.BusStop, id);
        }

        // J22, J27
        [Fact]
        public void ABusStopBuiltFromItsMarkTakesThePlayerToAnotherStopAndPlayResumes()
        {
            using (new StartedGame())
            {
                Ticks(2);
                SceneItemCreatorItem here = BuildBusStop(1, Player.Self.GamePos + new Vector3(2, 0, 0));
                SceneItemCreatorItem there = BuildBusStop(2, new Vector3(200, 50, -100));
                GameDateTime before = TimeManager.Self.DateTime;

                here.GetComponent<PlayerTarget>().DoObjectAction();
                Ticks(2);
                Assert.Equal(UIStateMgr.StateType.MapStandAlone, UIStateMgr.Instance.currentState.type);
                TransportMapViewer map = UIStateComm.Instance.UiRoot.GetComponentInChildren<TransportMapViewer>();
                // The player clicks the other stop's icon.
                MapIconInteractTransfer stop = Array.Find(map.GetComponentsInChildren<MapIconInteractTransfer>(),
                    it => typeof(MapIconInteractTransfer).GetField("imap", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(it) == there.GetComponent<SceneItemTransfer_IMap>());
                stop.OnPointerClick(null);
                Ticks(2);
                Assert.True(map == null);
                Assert.Equal(UIStateMgr.StateType.CutScene, UIStateMgr.Instance.currentState.type);
                Ticks(60);

                Assert.True((Player.Self.GamePos - there.Pos).magnitude < 0.1f);
                Assert.True(TimeManager.Self.DateTime > before.AddMinutes(9));
                Assert.Equal(UIStateMgr.StateType.Play, UIStateMgr.Instance.currentState.type);
                Assert.Equal(SolutionType.Gaming, InputSolutionModule.Self.Current);
                Assert.False(TimeManager.Self.TimeStoped);
            }
        }
    }
}
