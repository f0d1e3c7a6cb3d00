/*
 * Drives a started game frame by frame through EngineLoop.Tick and checks what follows when
 * colliders meet. The cases are clicks on a spawned slime, a forced gift to a nearby villager,
 * holding attack with an axe or pickaxe, a laser's line check, and a trigger box's enter and exit
 * events. Start, Click, SlimeAhead and TreeAhead are shared helpers, and TreeAhead builds its tree
 * with WorldJobsTests.Tree. Each test keeps its work inside the StartedGame's using block, so the
 * game is disposed when the test ends. Each test destroys by hand the objects it made itself.
 */
using System.Collections.Generic;
using Commonder;
using Cyrivan;
using Cyrivan.ActorNs;
using Cyrivan.FavorSystemNs;
using Cyrivan.GearSystem;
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
        /// <summary>
        /// Builds a StartedGame and runs two short frames of 0.02 s before returning it, so callers
        /// begin after those first frames. The caller owns the game and must dispose it, as every
        /// test does with using.
        /// </summary>
        internal static StartedGame Start()
        {
            StartedGame game = new StartedGame();
            EngineLoop.Tick(0.02f);
            EngineLoop.Tick(0.02f);
            return game;
        }

        /// <summary>
        /// One call is one whole click: the press and the release each get a 0.1 s frame of their
        /// own, so the game sees the button down in one frame and up in the next.
        /// </summary>
        internal static void Click()
        {
            InputManager.SetMouse(Mouse.LeftButton, true);
            EngineLoop.Tick(0.1f);
            InputManager.SetMouse(Mouse.LeftButton, false);
            EngineLoop.Tick(0.1f);
        }

        // A spawn point of the scene puts a slime in front of the player.
        internal static Actor SlimeAhead()
        {
            GameObject point = new GameObject("Point");
            // One unit along the player actor's forward direction, so the slime appears right in
            // front of the player.
            point.transform.position = Player.Self.GamePos + Player.Self.actor.transform.forward;
            // The point stays inactive while the component is added and configured. Whatever it
            // does on becoming active then already sees monsterID 1 and the SpawnedEvent listener;
            // SetActive(true) starts the spawn.
            point.SetActive(false);
            Actor slime = null;
            RD_SpecialActor3SpawnPoint spawn = point.AddComponent<RD_SpecialActor3SpawnPoint>();
            spawn.monsterID = 1;
            // The listener is the only way the loop learns that the spawn happened: it stores the
            // spawned object's Actor.
            spawn.SpawnedEvent += go => slime = go.GetComponent<Actor>();
            point.SetActive(true);
            // Points spawn in turn from one queue, each after its delay.
            for (int i = 0; i < 20 && slime == null; i++)
            {
                EngineLoop.Tick(0.1f);
            }
            // After 20 frames of 0.1 s (2 s of game time) with no spawn, this returns null.
            return slime;
        }

        [Fact]
        public void TwoClicksOnASlimeBesideThePlayerLowerItsHp()
        {
            using (Start())
            {
                // The hp is read only after the slime exists, so both comparisons start from its
                // spawned value. The first click must leave hp unchanged and the second must lower
                // it.
                Actor slime = SlimeAhead();
                float hp = slime.hp;
                Click();
                Assert.Equal(hp, slime.hp);
                Click();
                Assert.True(slime.hp < hp);
            }
        }

        [Fact]
        public void AForcedLikedGiftGoesToTheVillagerBesideThePlayer()
        {
            using (Start())
            {
                Actor emily = ActorMgr.Self.Get(4000001);
                // Vector3.back is -z, so the player stands 2 units behind the villager with id
                // 4000001. The favor value is read before the command so a rise can be measured.
                Player.Self.GamePos = emily.gamePos + Vector3.back * 2f;
                int favor = FavorManager.Self.GetFavorObject(4000001).FavorValue;
                // The console line must report success, and that villager's favor must then be
                // higher, which shows the gift went to the villager beside the player.
                Assert.True(Cmd.Self.Execute("ForceGiveGift_Like"));
                Assert.True(FavorManager.Self.GetFavorObject(4000001).FavorValue > favor);
            }
        }

        // The terrain's tree (0) in front of the player, near enough to be its focus; its model.
        internal static GameObject TreeAhead()
        {
            TreesManager trees = Module<TreesManager>.Self;
            // A single tree, 1.5 units ahead of the player, built with 0. That is the same 0 the
            // axe test later passes to IsTrunk and IsStub.
            trees.InitTrees(new[] { WorldJobsTests.Tree(Player.Self.GamePos + Player.Self.actor.transform.forward * 1.5f, 0) });
            GameObject model = new GameObject("Tree01");
            // The only prototype is an empty GameObject named Tree01. It is returned so the caller
            // can destroy it when done.
            trees.SetPrototypes(new[] { model });
            // The manager is ticked once at the player's position before any frame runs.
            trees.TickTrees(Player.Self.GamePos);
            return model;
        }

        [Fact]
        public void HoldingAttackWithTheAxeBesideATreeFellsIt()
        {
            using (Start())
            {
                TreesManager trees = Module<TreesManager>.Self;
                GameObject model = TreeAhead();
                // The tool items come in through the console, and the held object must then carry
                // an Axe component before attack is held.
                Assert.True(Cmd.Self.Execute("AddToolItem"));
                Assert.NotNull(Player.Self.HoldingObj.GetComponent<Cyrivan.EquipmentNs.Axe>());
                InputManager.SetMouse(Mouse.LeftButton, true);
                // The button stays down through frames of 0.2 s until the tree stops being a
                // trunk, or for at most 50 frames (10 s). The tree must end as a stub.
                for (int i = 0; i < 50 && trees.IsTrunk(0); i++)
                {
                    EngineLoop.Tick(0.2f);
                }
                InputManager.SetMouse(Mouse.LeftButton, false);
                Assert.True(trees.IsStub(0));
                // The test made the model itself, so it destroys it here.
                Object.Destroy(model);
            }
        }

        [Fact]
        public void HoldingAttackWithThePickaxeBesideAStoneBreaksIt()
        {
            using (Start())
            {
                GameObject stones = new GameObject("Stones");
                stones.transform.position = Player.Self.GamePos + Player.Self.actor.transform.forward * 1.5f;
                // AddGroup builds the stones as two children of this object, 1.5 units ahead of
                // the player. The loop below waits for one of them to go.
                stones.AddComponent<DStoneItemCtr>().AddGroup();
                int digs = 0;
                // Every DigStone message is counted, so the test can show a stroke was reported
                // and not only that a child vanished.
                Cyrivan.MessageSystem.MessageManager.Instance.Subscribe("DigStone", a => digs++);
                Assert.True(Cmd.Self.Execute("AddPackageItem 1007001 1"));
                InputManager.SetMouse(Mouse.LeftButton, true);
                // At most 100 frames of 0.2 s (20 s) while both stones stand. Exactly one stone
                // must be left.
                for (int i = 0; i < 100 && stones.transform.childCount == 2; i++)
                {
                    EngineLoop.Tick(0.2f);
                }
                InputManager.SetMouse(Mouse.LeftButton, false);
                Assert.Equal(1, stones.transform.childCount);
                Assert.True(digs > 0);
                Object.Destroy(stones);
            }
        }

        [Fact]
        public void TheLaserChecksThePlayerOnItsLineUnlessAWallStandsBetween()
        {
            using (Start())
            {
                // A laser of the level shoots across the player's place, at the height of the chest.
                Vector3 chest = Player.Self.GamePos + Vector3.up;
                GameObject go = new GameObject("Laser");
                // The laser sits 3 units left of the chest point and its single target 3 units
                // right of it, so the line between them passes through the player.
                go.transform.position = chest + Vector3.left * 3f;
                GameObject end = new GameObject("End");
                end.transform.position = chest + Vector3.right * 3f;
                RayChecking laser = go.AddComponent<RayChecking>();
                laser._target = new[] { end.transform };
                laser._checkTarget = RayChecking.CheckTarget.Player;
                laser._layer = 1;
                int checks = 0;
                laser._OnCheckSuccess.AddListener(() => checks++);
                // One 0.1 s frame with nothing in the way gives exactly one success.
                EngineLoop.Tick(0.1f);
                Assert.Equal(1, checks);

                GameObject wall = new GameObject("Wall");
                // A box collider halfway along the line, 1.5 units left of the chest, blocks it.
                // After another frame the count must still be 1.
                wall.transform.position = chest + Vector3.left * 1.5f;
                wall.AddComponent<BoxCollider>();
                EngineLoop.Tick(0.1f);
                Assert.Equal(1, checks);

                Object.Destroy(wall);
                // The wall is gone, but the player is now 2 units forward, off the line. Two more
                // frames pass and the count stays 1.
                Player.Self.GamePos += Vector3.forward * 2f;
                EngineLoop.Tick(0.1f);
                EngineLoop.Tick(0.1f);
                Assert.Equal(1, checks);
                Object.Destroy(go);
                Object.Destroy(end);
            }
        }

        // Unity's rules: a pair is told when one is a trigger and one moves (a Rigidbody or a
        // CharacterController); once on entering, once on leaving; a collider switched off inside
        // gets no exit, and a fresh enter when it is back.
        [Fact]
        public void ATriggerHearsThePlayerComeAndGoButNotAStillCrateNorASwitchOff()
        {
            using (Start())
            {
                GameObject area = new GameObject("Area");
                area.transform.position = Player.Self.GamePos;
                BoxCollider box = area.AddComponent<BoxCollider>();
                box.isTrigger = true;
                // A 4-unit trigger centred on the player's place, so the player starts inside it.
                box.size = Vector3.one * 4f;
                TriggerInvoker invoker = area.AddComponent<TriggerInvoker>();
                List<string> heard = new List<string>();
                invoker.event_OnTriggerEnter.AddListener(() => heard.Add("enter"));
                invoker.event_OnTriggerExit.AddListener(() => heard.Add("exit"));
                GameObject crate = new GameObject("Crate");
                // The crate is inside the box but has only a collider, so the first frame logs a
                // single enter, the player's.
                crate.transform.position = Player.Self.GamePos + Vector3.right;
                crate.AddComponent<BoxCollider>();
                EngineLoop.Tick(0.1f);
                Assert.Equal(new[] { "enter" }, heard);

                // Moving 5 units forward carries the player past the box's half size of 2, which
                // gives the exit. Moving back gives an enter.
                Player.Self.GamePos += Vector3.forward * 5f;
                EngineLoop.Tick(0.1f);
                Player.Self.GamePos -= Vector3.forward * 5f;
                EngineLoop.Tick(0.1f);
                // Switching the box off and on in separate frames adds one more enter and no exit.
                // The list therefore ends enter, exit, enter, enter.
                box.enabled = false;
                EngineLoop.Tick(0.1f);
                box.enabled = true;
                EngineLoop.Tick(0.1f);
                Assert.Equal(new[] { "enter", "exit", "enter", "enter" }, heard);
                Object.Destroy(area);
                Object.Destroy(crate);
            }
        }
    }
}
