using Commonder;
using Cyrivan;
using Cyrivan.ActorNs;
using Cyrivan.FavorSystemNs;
using Cyrivan.ModuleNs;
using Cyrivan.TreeNs;
using Cyrivan.ScenarioNs;
using InControl;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    // What rests on colliders meeting: blows, tool strokes, the console's gifts, the laser; the
    // engine's contact and cast rules they follow.
    public class CollisionJobsTests
    {
        static StartedGame Start()
        {
            StartedGame game = new StartedGame();
            EngineLoop.Tick(0.02f);
            EngineLoop.Tick(0.02f);
            return game;
        }

        static void Click()
        {
            InputManager.SetMouse(Mouse.LeftButton, true);
            EngineLoop.Tick(0.1f);
            InputManager.SetMouse(Mouse.LeftButton, false);
            EngineLoop.Tick(0.1f);
        }

        [Fact]
        public void TwoClicksOnASlimeBesideThePlayerLowerItsHp()
        {
            using (Start())
            {
                // A spawn point of the scene puts a slime in front of the player.
                GameObject point = new GameObject("Point");
                point.transform.position = Player.Self.GamePos + Player.Self.actor.transform.forward;
                point.SetActive(false);
                Actor slime = null;
                RD_SpecialActor3SpawnPoint spawn = point.AddComponent<RD_SpecialActor3SpawnPoint>();
                spawn.monsterID = 1;
                spawn.SpawnedEvent += go => slime = go.GetComponent<Actor>();
                point.SetActive(true);
                EngineLoop.Tick(0.1f);
                EngineLoop.Tick(0.2f);
                float hp = slime.hp;
                Click();
                Assert.Equal(hp, slime.hp);
                Click();
                Assert.True(slime.hp < hp);
                Object.Destroy(point);
            }
        }

        [Fact]
        public void AForcedLikedGiftGoesToTheVillagerBesideThePlayer()
        {
            using (Start())
            {
                Actor emily = ActorMgr.Self.Get(4000001);
                Player.Self.GamePos = emily.gamePos + Vector3.back * 2f;
                int favor = FavorManager.Self.GetFavorObject(4000001).FavorValue;
                Assert.True(Cmd.Self.Execute("ForceGiveGift_Like"));
                Assert.True(FavorManager.Self.GetFavorObject(4000001).FavorValue > favor);
            }
        }

        [Fact]
        public void HoldingAttackWithTheAxeBesideATreeFellsIt()
        {
            using (Start())
            {
                // The terrain's tree in front of the player, near enough to be its focus.
                TreesManager trees = Module<TreesManager>.Self;
                Vector3 at = Player.Self.GamePos + Player.Self.actor.transform.forward * 1.5f;
                trees.InitTrees(new[] { WorldJobsTests.Tree(at, 0) });
                GameObject model = new GameObject("Tree01");
                trees.SetPrototypes(new[] { model });
                trees.TickTrees(Player.Self.GamePos);

                Assert.True(Cmd.Self.Execute("AddToolItem"));
                Assert.NotNull(Player.Self.HoldingObj.GetComponent<Cyrivan.EquipmentNs.Axe>());
                InputManager.SetMouse(Mouse.LeftButton, true);
                for (int i = 0; i < 50 && trees.IsTrunk(0); i++)
                {
                    EngineLoop.Tick(0.2f);
                }
                InputManager.SetMouse(Mouse.LeftButton, false);
                Assert.True(trees.IsStub(0));
                Object.Destroy(model);
            }
        }
    }
}
