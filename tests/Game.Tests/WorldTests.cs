using System;
using System.Collections.Generic;
using System.IO;
using Cyrivan;
using Cyrivan.ArtifactNs;
using Cyrivan.Bezier;
using Cyrivan.BusNs;
using Cyrivan.CccLodNs;
using Cyrivan.DungeonModuleNs;
using Cyrivan.GearSystem;
using Cyrivan.HotAreaNs;
using Cyrivan.ModuleNs;
using Cyrivan.PortalNs;
using Fenbemex;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class WorldTests
    {
        class Passenger : IPassenger
        {
            public Bus bus;
            public bool seated;
            public Vector3 pos;

            public void SitDown() { seated = true; }
            public void StandUp() { seated = false; }
            public void Sync(Vector3 pos, Quaternion rot) { this.pos = pos; }
            public void SetBus(Bus bus) { this.bus = bus; }
        }

        static string TestsDir()
        {
            string dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Game.Tests.csproj")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            return dir;
        }

        static VoxelTerrainManager NewTerrain()
        {
            return new GameObject("Terrain").AddComponent<VoxelTerrainManager>();
        }

        static int Solid(int x0, int x1, int y0, int y1, int z0, int z1)
        {
            int n = 0;
            for (int x = x0; x <= x1; x++)
                for (int y = y0; y <= y1; y++)
                    for (int z = z0; z <= z1; z++)
                        if (VoxelTerrainUtils.ReadVoxel(x, y, z).Volume > 0)
                            n++;
            return n;
        }

        [Fact]
        public void BusSeatsTakePassengersInOrderAndLetThemOffBesideTheBus()
        {
            string dataPath = Application.dataPath;
            Application.dataPath = TestsDir();
            try
            {
                Bus bus = Object.Instantiate(Resources.Load<GameObject>("World/Bus")).GetComponent<Bus>();
                bus.transform.position = new Vector3(10, 0, 0);
                EngineLoop.Tick(0.1f);
                Passenger a = new Passenger(), b = new Passenger(), c = new Passenger();

                Assert.True(bus.GetOn(a, bus.GetVacantSeatIndex()));
                Assert.True(a.seated);
                Assert.Same(bus, a.bus);
                Assert.Equal(1, bus.GetVacantSeatIndex());
                Assert.False(bus.GetOn(b, 0));
                Assert.False(bus.GetOn(b, 2));
                Assert.True(bus.GetOn(b, 1));
                Assert.Equal(-1, bus.GetVacantSeatIndex());
                Assert.Equal(0, bus.GetRestSetCount());

                bus.transform.position = new Vector3(20, 0, 0);
                EngineLoop.Tick(0.1f);
                Assert.Equal(new Vector3(20, 0, 0), a.pos);

                Assert.True(bus.GetOff(a));
                Assert.False(a.seated);
                Assert.Null(a.bus);
                Assert.Equal(new Vector3(25, 0, 0), a.pos);
                Assert.False(bus.GetOff(c));
                Assert.Equal(0, bus.GetVacantSeatIndex());
                Object.Destroy(bus.gameObject);
                EngineLoop.Tick(0f);
            }
            finally
            {
                Application.dataPath = dataPath;
            }
        }

        [Fact]
        public void GearTriggersRunTheirExecutorsAfterTheDelayOnceACoolDown()
        {
            GameObject gear = new GameObject("Gate");
            Executor door = gear.AddComponent<Executor>();
            int opened = 0;
            door.OnExecute += () => opened++;

            EventTrigger lever = new GameObject("Lever").AddComponent<EventTrigger>();
            lever.executorList.Add(door);
            lever.delayTriggerTime = 0.5f;
            lever.coolDownTime = 2f;
            EngineLoop.Tick(0f);

            lever.TriggerIt();
            EngineLoop.Tick(0.3f);
            Assert.Equal(0, opened);
            EngineLoop.Tick(0.3f);
            Assert.Equal(1, opened);
            lever.TriggerIt();
            EngineLoop.Tick(1f);
            Assert.Equal(1, opened);
            EngineLoop.Tick(1.5f);
            lever.TriggerIt();
            EngineLoop.Tick(0.6f);
            EngineLoop.Tick(0f);
            Assert.Equal(2, opened);

            OnDestroyTrigger rock = new GameObject("Rock").AddComponent<OnDestroyTrigger>();
            rock.executorList.Add(door);
            Object.Destroy(rock.gameObject);
            EngineLoop.Tick(0f);
            Assert.Equal(3, opened);
            Object.Destroy(gear);
            Object.Destroy(lever.gameObject);
            EngineLoop.Tick(0f);
        }

        [Fact]
        public void VoxelSpawnerFillsItsBoxOnceTheTerrainIsUpAndEmptiesItWhenDestroyed()
        {
            VoxelTerrainManager terrain = NewTerrain();
            GameObject lod = new GameObject("Lod");
            lod.AddComponent<LodOctreeMgr>();
            VoxelSpawner spawner = new GameObject("Rocks").AddComponent<VoxelSpawner>();
            spawner.transform.position = new Vector3(0, 10, 0);
            spawner.stuffValue = 1f;
            spawner.typeArray = new byte[] { 3 };

            Assert.Equal(0, Solid(-3, 3, 7, 13, -3, 3));
            EngineLoop.Tick(0.1f);
            EngineLoop.Tick(0.1f);
            Assert.Equal(125, Solid(-3, 3, 7, 13, -3, 3));
            Assert.Equal(3, VoxelTerrainUtils.ReadVoxel(0, 10, 0).Type);

            Object.Destroy(spawner.gameObject);
            EngineLoop.Tick(0f);
            Assert.Equal(0, Solid(-3, 3, 7, 13, -3, 3));
            Object.Destroy(lod);
            Object.Destroy(terrain.gameObject);
            EngineLoop.Tick(0f);
        }

        [Fact]
        public void ArtifactStampedIntoTheTerrainComesBackFromTheCompressedSave()
        {
            string assets = Application.streamingAssetsPath;
            string dir = Path.Combine(Path.GetTempPath(), "world-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "CccData", "VoxelArtifact"));
            MemoryStream art = new MemoryStream();
            BinaryWriter w = new BinaryWriter(art);
            w.Write(3); w.Write(2); w.Write(1);
            w.Write(new byte[] { 255, 0, 255, 0, 255, 128 });
            File.WriteAllBytes(Path.Combine(dir, "CccData", "VoxelArtifact", "arch.art"), art.ToArray());
            File.WriteAllBytes(Path.Combine(dir, "CccData", "VoxelArtifact", "bad.art"), new byte[] { 3, 0, 0, 0 });
            Application.streamingAssetsPath = dir;
            VoxelTerrainManager terrain = NewTerrain();
            try
            {
                Assert.Null(ArtifactUtil.Load("bad"));
                Assert.Null(ArtifactUtil.Load("missing"));
                ArtifactUtil.Create("arch", new Vector3(10, 5, 0), 7);
                // Centred on x and z, its base at y: x from 9, z from 0.
                Assert.Equal(255, VoxelTerrainUtils.ReadVoxel(9, 5, 0).Volume);
                Assert.Equal(0, VoxelTerrainUtils.ReadVoxel(9, 6, 0).Volume);
                Assert.Equal(128, VoxelTerrainUtils.ReadVoxel(11, 6, 0).Volume);
                Assert.Equal(7, VoxelTerrainUtils.ReadVoxel(11, 6, 0).Type);
                Assert.Equal(4, Solid(8, 12, 4, 7, -1, 1));

                byte[] save = VoxelTerrainUtils.GetGZipCompressedData();
                VoxelTerrainUtils.Clear();
                Assert.Equal(0, Solid(8, 12, 4, 7, -1, 1));
                VoxelTerrainUtils.LoadGZipCompressedData(save);
                Assert.Equal(4, Solid(8, 12, 4, 7, -1, 1));
                Assert.Equal(128, VoxelTerrainUtils.ReadVoxel(11, 6, 0).Volume);
            }
            finally
            {
                Application.streamingAssetsPath = assets;
                Object.Destroy(terrain.gameObject);
                EngineLoop.Tick(0f);
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void CaveTerrainIsTheSameForTheSameSeed()
        {
            VoxelTerrainManager terrain = NewTerrain();
            GameObject mode = new GameObject("RandomMode");
            mode.AddComponent<RandomMode>();
            try
            {
                VoxelTerrainUtils.GenVoxelDungeionTerrain(42, new Vector3(0, 10, 0), 24, 20, 24, 4, new Vector3(10, 6, 0), "1");
                byte[] first = VoxelTerrainUtils.GetVoxelData();
                int solid = Solid(-12, 12, 0, 20, -12, 12);
                Assert.InRange(solid, 1, 25 * 21 * 25 - 1);
                VoxelTerrainUtils.Clear();
                VoxelTerrainUtils.GenVoxelDungeionTerrain(42, new Vector3(0, 10, 0), 24, 20, 24, 4, new Vector3(10, 6, 0), "1");
                Assert.Equal(first, VoxelTerrainUtils.GetVoxelData());
                VoxelTerrainUtils.Clear();
                VoxelTerrainUtils.GenVoxelDungeionTerrain(43, new Vector3(0, 10, 0), 24, 20, 24, 4, new Vector3(10, 6, 0), "1");
                Assert.NotEqual(first, VoxelTerrainUtils.GetVoxelData());
            }
            finally
            {
                Object.Destroy(mode);
                Object.Destroy(terrain.gameObject);
                EngineLoop.Tick(0f);
            }
        }

        [Fact]
        public void CutOffBlocksFallColumnByColumnToTheGround()
        {
            int[,,] grid = new int[3, 4, 1];
            grid[0, 0, 0] = grid[0, 1, 0] = grid[0, 2, 0] = grid[1, 2, 0] = grid[2, 2, 0] = grid[2, 3, 0] = 1;
            GameObject host = new GameObject("Host");
            FloatingNodeFallingSimulator sim = new FloatingNodeFallingSimulator();
            sim.Init(3, 4, 1, (x, y, z) => grid[x, y, z], (int x, int z, int srcy, int dsty, ref int srcType, ref int dstType) =>
            {
                grid[x, dsty, z] = grid[x, srcy, z];
                grid[x, srcy, z] = 0;
                dstType = srcType;
                srcType = 0;
            }, 0.1f, host.AddComponent<MonoInvoker>());

            Assert.False(sim.IsFloating(2, 3, 0));
            sim.SetType(0, 1, 0, 0);
            grid[0, 1, 0] = 0;
            Assert.True(sim.IsFalling);
            for (int i = 0; i < 10; i++)
            {
                EngineLoop.Tick(0.11f);
            }
            Assert.False(sim.IsFalling);
            // The bridge (0..2 at y 2) and the block on it fall onto the ground row.
            Assert.Equal(new[] { 1, 1, 1 }, new[] { grid[0, 1, 0], grid[1, 0, 0], grid[2, 1, 0] });
            Assert.Equal(1, grid[2, 0, 0]);
            Assert.Equal(0, grid[0, 2, 0] + grid[1, 2, 0] + grid[2, 3, 0]);
            sim.Destroy();
            Object.Destroy(host);
            EngineLoop.Tick(0f);
        }

        [Fact]
        public void TrialDungeonRulesPickMonstersByWeightAndKnowTheirTime()
        {
            using (new StartedGame())
            {
                TrialRandomDungeonRuleData.LoadDataBase();
                TrialRandomDungeonRuleData rule = TrialRandomDungeonRuleData.GetRefData(1);
                Assert.Equal(2, TrialRandomDungeonRuleData.maxId);
                Assert.Equal(1, rule.floorCount.id0);
                Assert.Equal(3, rule.floorCount.id1);
                Assert.Equal(1, rule.PickOneMonster("NormalEnemy"));
                Assert.Equal(1, rule.PickOneMonster("UltimateBOSS"));
                Assert.Equal(-1, rule.PickOneMonster("Player"));
                Assert.Equal(600, TrialRandomDungeonRuleData.GetNeedTime(1));
                Assert.Equal(-1, TrialRandomDungeonRuleData.GetNeedTime(3));
                Assert.Null(TrialRandomDungeonRuleData.GetRefData(3));

                TrialDungeonMonsterConfInfo monster = Module<DungeonConfCreator>.Self.RandomDungeonMonsterConfList.Find(m => m.ID == 1);
                Assert.Equal(4000001, monster.ActorID);
                Assert.Equal("TrialRandomDungeon/Chest", Module<DungeonConfCreator>.Self.DungeonChestConfList.Find(m => m.ID == rule.normalChest).Model_Path);

                rule.normalMonster = new List<DoubleInt> { new DoubleInt(7, 0), new DoubleInt(8, 3) };
                for (int i = 0; i < 20; i++)
                {
                    Assert.Equal(8, rule.PickOneNormalMonster());
                }
                TrialRandomDungeonRuleData.ClearData();
            }
        }

        [Fact]
        public void LodLoadsTheModelOfTheDistanceBandInTheBackground()
        {
            using (new StartedGame())
            {
                // The player stands at the origin once the main scene's load has placed him.
                EngineLoop.Tick(0.1f);
                EngineLoop.Tick(0.1f);
                Module<Player>.Self.GamePos = Vector3.zero;
                EngineLoop.Tick(0.1f);
                CccLod lod = new GameObject("House").AddComponent<CccLod>();
                lod.SetPath(0, "Lod/HouseNear");
                lod.SetDistance(0, 20);
                lod.InsertItem(1);
                lod.SetPath(1, "Lod/HouseFar");
                lod.SetDistance(1, 100);
                lod.transform.position = new Vector3(50, 0, 0);
                Module<Player>.Self.GamePos = Vector3.zero;
                EngineLoop.Tick(0.1f);
                EngineLoop.Tick(0.1f);
                Assert.Equal("HouseFar(Clone)", lod.transform.GetChild(0).name);

                Module<Player>.Self.GamePos = new Vector3(45, 0, 0);
                for (int i = 0; i < 25; i++)
                {
                    EngineLoop.Tick(0.1f);
                }
                Assert.Equal(1, lod.transform.childCount);
                Assert.Equal("HouseNear(Clone)", lod.transform.GetChild(0).name);

                Module<Player>.Self.GamePos = new Vector3(500, 0, 0);
                for (int i = 0; i < 25; i++)
                {
                    EngineLoop.Tick(0.1f);
                }
                Assert.Equal(0, lod.transform.childCount);
                Object.Destroy(lod.gameObject);
            }
        }

        [Fact]
        public void BezierSegmentMeetsAPlaneAtTheRootsOfItsCubic()
        {
            BezierObject line = new BezierObject(Vector3.zero, new Vector3(1, 0, 0), new Vector3(2, 0, 0), new Vector3(3, 0, 0));
            float[] t = line.IntersectWithPlane(Vector3.right, new Vector3(1.5f, 0, 0));
            Assert.Single(t);
            Assert.Equal(0.5f, t[0], 4);

            BezierObject wave = new BezierObject(Vector3.zero, new Vector3(1, 4, 0), new Vector3(2, -4, 0), new Vector3(3, 0, 0));
            float[] roots = wave.IntersectWithPlane(Vector3.up, Vector3.zero);
            Array.Sort(roots);
            Assert.Equal(new[] { 0f, 0.5f, 1f }, Array.ConvertAll(roots, r => (float)Math.Round(r, 4)));
            foreach (float r in roots)
            {
                Assert.Equal(0f, wave.GetPos(r).y, 3);
            }
        }

        [Fact]
        public void ShopTimeGuardOpensFromNineToSix()
        {
            using (new StartedGame())
            {
                TimeGuard food = Module<TimeGuardManager>.Self.GetTimeGuard("food");
                Assert.Null(Module<TimeGuardManager>.Self.GetTimeGuard("Main"));
                Assert.False(food.IsNowBetween());
                TimeManager.Self.JumpToTime(new GameDateTime(1, 1, 1, 9, 0, 0), TimeManager.JumpingType.System);
                Assert.True(food.IsNowBetween());
                TimeManager.Self.JumpToTime(new GameDateTime(1, 1, 1, 18, 0, 0), TimeManager.JumpingType.System);
                Assert.False(food.IsNowBetween());
                TimeGuard night = new TimeGuard { beginHour = 22, endHour = 2 };
                Assert.False(night.IsNowBetween());
                TimeManager.Self.JumpToTime(new GameDateTime(1, 1, 2, 1, 0, 0), TimeManager.JumpingType.System);
                Assert.True(night.IsNowBetween());
            }
        }

        [Fact]
        public void PortalOpensItsSceneUnlessLimitedOrOutsideTheScenesHours()
        {
            using (new StartedGame())
            {
                GameObject door = new GameObject("ShopDoor");
                Portal portal = door.AddComponent<Portal>();
                portal.sceneName = "food";
                PortalAutoEnter enter = door.AddComponent<PortalAutoEnter>();
                EngineLoop.Tick(0.1f);

                Assert.True(portal.CanPortal());
                Assert.False(portal.CanPortal(true));
                TimeManager.Self.JumpToTime(new GameDateTime(1, 1, 1, 10, 0, 0), TimeManager.JumpingType.System);
                Assert.True(portal.CanPortal(true));
                portal.limitText = "Closed for repairs";
                Assert.False(portal.CanPortal());

                GameObject player = new GameObject("Player");
                player.tag = "Player";
                Collider body = player.AddComponent<BoxCollider>();
                enter.OnTriggerEnter(body);
                Assert.False(enter.enabled);
                EngineLoop.Tick(0.1f);
                Assert.NotEqual("food", Module<Cyrivan.ScenarioNs.ScenarioModule>.Self.CurrentScenarioName);

                portal.limitText = null;
                enter.enabled = true;
                enter.OnTriggerEnter(body);
                for (int i = 0; i < 5; i++)
                {
                    EngineLoop.Tick(0.1f);
                }
                Assert.Equal("food", Module<Cyrivan.ScenarioNs.ScenarioModule>.Self.CurrentScenarioName);
                Object.Destroy(door);
                Object.Destroy(player);
            }
        }
    }
}
