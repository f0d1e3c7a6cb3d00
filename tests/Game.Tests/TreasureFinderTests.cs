using System.Linq;
using Cyrivan;
using Cyrivan.CameraSystemNs;
using Cyrivan.DungeonModuleNs;
using Cyrivan.InputSolutionNs;
using Cyrivan.ScenarioNs;
using Cyrivan.TreasureRevealerNs;
using Cyrivan.UISystemNs;
using InControl;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using static Game.Tests.CameraInputJobsTests;

namespace Game.Tests
{
    // The treasure finder as the player meets it: R sends its pulse, which reveals the chests in
    // range, and a click marks the one the view aims at, none behind it.
    public class TreasureFinderTests
    {
        // A chest point of the dungeon, going with its scene.
        static Transform Chest(Vector3 position)
        {
            GameObject chest = new GameObject("Chest");
            chest.transform.parent = VoxelTerrainManager.GetInstance.transform.parent;
            chest.transform.position = position;
            chest.AddComponent<TreasureSpawnPoint>();
            return chest.transform;
        }

        static Vector3[] Revealed()
        {
            return Object.FindObjectsOfType<TreasureRevealerItem>().Select(m => m.transform.position).ToArray();
        }

        [Fact]
        public void RRevealsTheChestsInRangeAClickMarksTheOneTheViewFacesAndEscKeepsTheMark()
        {
            using (new StartedGame())
            using (DungeonWeatherTests.ErrorLog log = new DungeonWeatherTests.ErrorLog())
            {
                Frames(2);
                DungeonWeatherTests.SceneObjects(Scenes.Voxeldungeon, "Dev/VoxelDungeon");
                ScenarioModule.Self.LoadScenario(Scenes.Voxeldungeon);
                Frames(2);
                // The scene's treasure finder with its target template, and its chest points.
                GameObject revealer = new GameObject("TreasureRevealer");
                TreasureRevealer finder = revealer.AddComponent<TreasureRevealer>();
                finder.template = DungeonWeatherTests.TestPrefab("Dev/TreasureTarget");
                Transform view = Camera.main.transform;
                Vector3 at = Player.Self.GamePos;
                Vector3 ahead = new Vector3(view.forward.x, 0f, view.forward.z).normalized;
                // The pulse reveals 1 s after R: 0.4 s to start, 0.6 s to spread. A chest revealed
                // behind the view alone takes no click.
                Transform behind = Chest(at - ahead * 8f);
                Tap(Key.R);
                Frames(12);
                Assert.Equal(new[] { behind.position }, Revealed());
                CollisionJobsTests.Click();
                Assert.Empty(finder.SelectionItemDataList);
                Tap(Key.Escape);

                Transform aside = Chest(at + Vector3.Cross(Vector3.up, ahead) * 5f);
                Transform faced = Chest(at + ahead * 8f);
                Chest(at + ahead * 21f);
                Chest(at + ahead * 900f);

                Tap(Key.R);
                Frames(12);
                Assert.Equal(new[] { faced.position, aside.position, behind.position }.OrderBy(p => p.x), Revealed().OrderBy(p => p.x));
                CollisionJobsTests.Click();
                Assert.Same(faced, finder.SelectionItemDataList.Single().revealPoint.transf);

                Tap(Key.Escape);
                Frames(2);
                Assert.Equal("StandardThirdPersonCamera", CameraManager.Instance.CurrentCameraControllerName);
                Assert.Equal(UIStateMgr.StateType.Play, UIStateMgr.Instance.currentState.type);
                Assert.Same(faced, finder.SelectionItemDataList.Single().revealPoint.transf);
                Assert.Equal(new[] { faced.position }, Revealed());

                // Main holds no chest point; the dungeon's went with it, and their mark too.
                ScenarioModule.Self.LoadScenario(Scenes.Main);
                Frames(2);
                Tap(Key.R);
                Frames(12);
                Assert.Equal("AcrossShoulderCamera", CameraManager.Instance.CurrentCameraControllerName);
                Assert.Empty(Revealed());

                // The finder going with its scene after its view was left leaves the view as it is.
                Tap(Key.Escape);
                Object.Destroy(revealer);
                Frames(2);
                Assert.Equal("StandardThirdPersonCamera", CameraManager.Instance.CurrentCameraControllerName);
                Assert.Equal(SolutionType.Gaming, InputSolutionModule.Self.Current);
                Assert.Empty(log.errors);
            }
        }
    }
}
