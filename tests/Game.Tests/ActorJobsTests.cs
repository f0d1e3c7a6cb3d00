/*
 * Drives the engine loop by hand through xUnit facts about the player's actor and nearby systems.
 * The facts cover the fall rescue, walking off a raised floor, the treasure command's cut scene,
 * the queued action pipeline, a villager sent home, a tool held from the item bar, and the spring
 * pad that launches rigidbodies. Most facts run inside a StartedGame scope and first load the main
 * scenario. They build their own colliders and objects and destroy them in finally blocks so those
 * objects do not outlast the fact. Time moves only through Frames or EngineLoop.Tick, so every
 * assertion is tied to a counted number of frames of known length.
 */
using System;
using Commonder;
using Cyrivan;
using Cyrivan.ACT;
using Cyrivan.ActorNs;
using Cyrivan.GameFlagNs;
using Cyrivan.GearSystem;
using Cyrivan.ItemSystem;
using Cyrivan.MessageSystem;
using Cyrivan.NpcRepositoryNs;
using Cyrivan.ScenarioNs;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    // The player's fall rescue, treasure cut and action queue; held tools and orders to villagers;
    // the spring pad.
    public class ActorJobsTests
    {
        /// <summary>
        /// Advances the engine count ticks of dt seconds each. For example, Frames(10) at the
        /// default 0.1 moves game time on by one second. A count of zero or less runs no tick at
        /// all.
        /// </summary>
        static void Frames(int count, float dt = 0.1f)
        {
            for (int i = 0; i < count; i++)
            {
                EngineLoop.Tick(dt);
            }
        }

        /// <summary>
        /// Loads the main scenario and gives it two short 0.02 s ticks before a fact places the
        /// player or creates villagers there.
        /// </summary>
        static void EnterMain()
        {
            ScenarioModule.Self.LoadScenario(Scenes.Main);
            Frames(2, 0.02f);
        }

        /// <summary>
        /// Builds a named box collider of the given size, centred at center, on the given layer,
        /// and hands ownership to the caller. A centre y of -0.5 with a height of 1 puts the top
        /// face at y 0, which is where the facts stand the actor.
        /// </summary>
        static GameObject Box(string name, int layer, Vector3 center, Vector3 size)
        {
            GameObject obj = new GameObject(name);
            obj.layer = layer;
            obj.transform.position = center;
            obj.AddComponent<BoxCollider>().size = size;
            return obj;
        }

        /// <summary>
        /// Three frames standing at (3,0,4) above both colliders record that spot as safe. Dropping
        /// to y -20 starts the rescue, and the cut scene flag is on within three frames. By
        /// thirteen frames (1.3 s) the actor is back at the recorded spot, and by twenty-four
        /// frames the flag has cleared.
        /// </summary>
        [Fact]
        public void APlayerFallenUnderTheGroundIsFadedBackToTheLastSafePlace()
        {
            using (new StartedGame())
            {
                EnterMain();
                // The terrain: what the feet stand on (layer 8) and the ground surface (layer 4).
                GameObject floor = Box("Floor", 8, new Vector3(0f, -0.5f, 0f), new Vector3(100f, 1f, 100f));
                GameObject ground = Box("Ground", 4, new Vector3(0f, -0.5f, 0f), new Vector3(100f, 1f, 100f));
                ground.tag = "Ground";
                // try/finally removes both colliders even when an assertion throws, so they cannot
                // carry footing into another fact.
                try
                {
                    Actor actor = Player.Self.actor;
                    actor.gamePos = new Vector3(3f, 0f, 4f);
                    Frames(3);
                    actor.gamePos = new Vector3(3f, -20f, 4f);
                    Frames(3);
                    Assert.True(GameFlag.Instance.HasFlag(Flag.CutScene));
                    Frames(10);
                    Assert.Equal(new Vector3(3f, 0f, 4f), actor.gamePos);
                    Frames(11);
                    Assert.False(GameFlag.Instance.HasFlag(Flag.CutScene));
                }
                finally
                {
                    Object.Destroy(floor);
                    Object.Destroy(ground);
                }
            }
        }

        /// <summary>
        /// The floor is 20 wide, spanning x -10 to 10, while the ground spans 400. At x 30 the
        /// actor is over the ground but has no footing, so the rescue must skip that spot and
        /// return to (3,0,4). In the PlayerHome scenario the same fall is left alone: the actor
        /// stays at y -20 and no cut scene starts.
        /// </summary>
        [Fact]
        public void ThePlayerIsRescuedOnlyInTheMainSceneAndOnlyToAPlaceWithFootingOnTheFloor()
        {
            using (new StartedGame())
            {
                EnterMain();
                GameObject floor = Box("Floor", 8, new Vector3(0f, -0.5f, 0f), new Vector3(20f, 1f, 20f));
                GameObject ground = Box("Ground", 4, new Vector3(0f, -0.5f, 0f), new Vector3(400f, 1f, 400f));
                ground.tag = "Ground";
                try
                {
                    Actor actor = Player.Self.actor;
                    actor.gamePos = new Vector3(3f, 0f, 4f);
                    Frames(3);
                    // Off the floor: above the ground but with nothing to stand on, so not safe.
                    actor.gamePos = new Vector3(30f, 0f, 4f);
                    Frames(3);
                    actor.gamePos = new Vector3(30f, -20f, 4f);
                    // Twenty-five frames are longer than the whole rescue as measured in the
                    // previous fact.
                    Frames(25);
                    Assert.Equal(new Vector3(3f, 0f, 4f), actor.gamePos);

                    ScenarioModule.Self.LoadScenario("PlayerHome");
                    Frames(2, 0.02f);
                    actor.gamePos = new Vector3(3f, -20f, 4f);
                    Frames(25);
                    Assert.Equal(new Vector3(3f, -20f, 4f), actor.gamePos);
                    Assert.False(GameFlag.Instance.HasFlag(Flag.CutScene));
                }
                finally
                {
                    Object.Destroy(floor);
                    Object.Destroy(ground);
                }
            }
        }

        /// <summary>
        /// Both boxes are on layer 8 here: a 100-wide slab topped at y 0 and a 4 by 4 block topped
        /// at y 1. Holding W for ten frames and then waiting ten more leaves the player at y 0,
        /// more than 2 units from the centre. That is past the block's 2-unit half-width, so the
        /// player left the block by walking off its side.
        /// </summary>
        [Fact]
        public void ThePlayerWalkingOffARaisedFloorLandsOnTheGround()
        {
            using (new StartedGame())
            {
                EnterMain();
                GameObject ground = Box("Ground", 8, new Vector3(0f, -0.5f, 0f), new Vector3(100f, 1f, 100f));
                GameObject floor = Box("Floor", 8, new Vector3(0f, 0.5f, 0f), new Vector3(4f, 1f, 4f));
                Actor actor = Player.Self.actor;
                actor.gamePos = new Vector3(0f, 1f, 0f);
                Frames(2);
                // After two frames the actor is resting on the block's top face at exactly y 1.
                Assert.Equal(1f, actor.gamePos.y);
                InControl.InputManager.SetKey(InControl.Key.W, true);
                Frames(10);
                InControl.InputManager.SetKey(InControl.Key.W, false);
                Frames(10);
                Assert.Equal(0f, actor.gamePos.y);
                Assert.True(new Vector2(actor.gamePos.x, actor.gamePos.z).magnitude > 2f);
                Object.Destroy(ground);
                Object.Destroy(floor);
            }
        }

        /// <summary>
        /// Runs ShowTreasureAnim straight after the start, without loading the main scenario, and
        /// Execute returns true when the command is accepted. One 0.1 s tick later, the find's id 1
        /// can be pulled from the TreasureData message, the cut scene flag is on and the player
        /// runs an Animation action. Twelve more frames end the cut scene.
        /// </summary>
        [Fact]
        public void TheTreasureCommandHoldsTheCutSceneWhileThePlayerShowsTheFind()
        {
            using (new StartedGame())
            {
                EngineLoop.Tick(0.02f);
                Assert.True(Cmd.Self.Execute("ShowTreasureAnim"));
                EngineLoop.Tick(0.1f);
                // The find's id waits for the treasure screen to take it.
                object[] shown = null;
                // The callback stores the message arguments, so shown stays null if nothing was
                // waiting under TreasureData.
                MessageManager.Instance.PullsMM("TreasureData", (found, args) => shown = args, true);
                Assert.Equal(new object[] { 1 }, shown);
                Assert.True(GameFlag.Instance.HasFlag(Flag.CutScene));
                Assert.True(Player.Self.IsActionRunning(ACType.Animation));
                Frames(12);
                Assert.False(GameFlag.Instance.HasFlag(Flag.CutScene));
            }
        }

        /// <summary>
        /// Between StartActionQueue and EndActionQueue, DoMove and DoAnimation are queued rather
        /// than started together. The first tick runs only the move. The loop then ticks until the
        /// move stops, and the move must have covered 3 units within 0.2. The next tick starts the
        /// wave, which has ended within twelve more frames.
        /// </summary>
        [Fact]
        public void TheActionQueueRunsTheQueuedMoveThenTheAnimationInTurn()
        {
            using (new StartedGame())
            {
                EngineLoop.Tick(0.02f);
                Player player = Player.Self;
                // The start z is kept so the move's distance can be checked against the 3 units
                // asked for.
                float z = player.GamePos.z;
                player.StartActionQueue();
                player.DoMove(player.GamePos + new Vector3(0f, 0f, 3f));
                player.DoAnimation("Wave");
                player.EndActionQueue();
                // A save meanwhile leaves the queue as it was.
                Singleton<Cyrivan.ArchiveNs.Archive>.Instance.SaveCurPlayer();
                EngineLoop.Tick(0.1f);
                Assert.True(player.IsActionRunning(ACType.Move));
                Assert.False(player.IsActionRunning(ACType.Animation));
                int frames = 0;
                // Caps the wait at 50 ticks (5 s): the post-increment compares 0 through 49 before
                // it fails, so a move that never ends fails the range check instead of hanging the
                // run.
                while (player.IsActionRunning(ACType.Move) && frames++ < 50)
                {
                    EngineLoop.Tick(0.1f);
                }
                Assert.InRange(player.GamePos.z - z, 2.8f, 3.2f);
                // One extra tick after the move ends is enough for the queue to hand over to the
                // wave.
                EngineLoop.Tick(0.1f);
                Assert.True(player.IsActionRunning(ACType.Animation));
                Frames(12);
                Assert.False(player.IsActionRunning(ACType.Animation));
            }
        }

        /// <summary>
        /// Stun is started directly on the actor after the queue is closed, so the actor refuses
        /// the queued wave and it does not run for three frames. One tick after DoStopAction ends
        /// the stun, the queue tries again and the wave is running.
        /// </summary>
        [Fact]
        public void AQueuedCommandTheActorRefusesIsTriedAgainEachFrameUntilTaken()
        {
            using (new StartedGame())
            {
                EngineLoop.Tick(0.02f);
                Player player = Player.Self;
                player.StartActionQueue();
                player.DoAnimation("Wave");
                player.EndActionQueue();
                player.actor.TryDoAction(ACType.Stun, null);
                Frames(3);
                Assert.False(player.IsActionRunning(ACType.Animation));
                player.DoStopAction(ACType.Stun);
                EngineLoop.Tick(0.1f);
                Assert.True(player.IsActionRunning(ACType.Animation));
            }
        }

        /// <summary>
        /// Villager 4000001 is created at the origin of the main scene. A ReturnHome given while it
        /// is stunned is held: three frames later it is still in Main, and one tick after the stun
        /// ends it is in PlayerHome at (5,0,5). In the second part, a DoCommand given before the
        /// stun ends stops the pending return, so the villager stays in PlayerHome.
        /// </summary>
        [Fact]
        public void AVillagerSentHomeWaitsOutAStunThenGoesAndANewCommandCallsItOff()
        {
            using (new StartedGame())
            {
                EnterMain();
                Actor npc = NpcRepository.Self.CreateNpc(Scenes.Main, 4000001, Vector3.zero, Vector3.zero);
                EngineLoop.Tick(0.02f);
                npc.TryDoAction(ACType.Stun, null);
                npc.ReturnHome("PlayerHome", new Vector3(5f, 0f, 5f));
                Frames(3);
                Assert.Equal(Scenes.Main, npc.SceneName);
                npc.StopAction(ACType.Stun);
                EngineLoop.Tick(0.1f);
                Assert.Equal("PlayerHome", npc.SceneName);
                Assert.Equal(new Vector3(5f, 0f, 5f), npc.gamePos);

                // A command given while it waits ends the trip home.
                npc.TryDoAction(ACType.Stun, null);
                npc.ReturnHome(Scenes.Main, Vector3.zero);
                npc.DoCommand(ACType.Bubble, null);
                npc.StopAction(ACType.Stun);
                Frames(3);
                Assert.Equal("PlayerHome", npc.SceneName);
            }
        }

        /// <summary>
        /// Adding item 1004001 fills an item bar slot, and selecting the first filled slot makes
        /// HoldingObj a child of an object named Back whose grandparent is the actor's transform.
        /// Selecting the first empty slot removes the held object by the next tick.
        /// </summary>
        [Fact]
        public void AToolTakenFromTheBarHangsOnThePlayersBackAndGoesWhenTheSlotIsEmpty()
        {
            using (new StartedGame())
            {
                Player.Self.bag.AddItem(ItemObject.CreateItem(1004001), false);
                ItemBar bar = Player.Self.bag.itemBar;
                Player.Self.SetItembarIndex(Array.FindIndex(bar.itemBarItems, item => item != null));
                GameObject axe = Player.Self.HoldingObj;
                Assert.Equal("Back", axe.transform.parent.name);
                Assert.Same(Player.Self.actor.transform, axe.transform.parent.parent.parent);

                Player.Self.SetItembarIndex(Array.FindIndex(bar.itemBarItems, item => item == null));
                EngineLoop.Tick(0.02f);
                // Unity's overloaded == reports a destroyed object as null, which is why the check
                // is written this way rather than with Assert.Null.
                Assert.True(axe == null);
            }
        }

        /// <summary>
        /// Runs without StartedGame. The pad is a trigger box with Spring and closeGravity set, and
        /// the crate is a rigidbody box at the origin inside it. For five frames the crate stays at
        /// zero, so entering the pad does not launch it. The tick with Space down turns the crate's
        /// gravity off and sends it up, and fifteen frames later it is 10 to 15 units high and
        /// beyond z 3. By sixteen more frames its gravity is back on.
        /// </summary>
        [Fact]
        public void TheSpringPadLaunchesWhatEnteredItOnlyOnceSpaceGoesDown()
        {
            GameObject pad = new GameObject("Spring");
            GameObject crate = new GameObject("Crate");
            try
            {
                pad.AddComponent<BoxCollider>().isTrigger = true;
                pad.AddComponent<Spring>().closeGravity = true;
                Rigidbody body = crate.AddComponent<Rigidbody>();
                crate.AddComponent<BoxCollider>();
                Frames(5);
                Assert.Equal(Vector3.zero, crate.transform.position);

                Input.SetKey(KeyCode.Space, true);
                EngineLoop.Tick(0.1f);
                // Space is released right after that one tick, so any further launch would have to
                // come from the pad's own state rather than from a held key.
                Input.SetKey(KeyCode.Space, false);
                Assert.False(body.useGravity);
                Frames(15);
                Assert.InRange(crate.transform.position.y, 10f, 15f);
                Assert.True(crate.transform.position.z > 3f);
                Frames(16);
                Assert.True(body.useGravity);
            }
            finally
            {
                // Releases Space first so a failed assertion cannot leave the key down for the
                // next fact, then ticks with zero time so the destroys take effect.
                Input.SetKey(KeyCode.Space, false);
                Object.Destroy(pad);
                Object.Destroy(crate);
                EngineLoop.Tick(0f);
            }
        }

        /// <summary>
        /// The box starts at x 50, away from the pad. After two frames the crate moves to x -50 and
        /// the box onto the pad, and two more frames pass before Space. Only the box is launched,
        /// and the crate stays exactly at (-50,0,0), so the pad acts only on what is on it when
        /// Space goes down.
        /// </summary>
        [Fact]
        public void TheSpringPadForgetsWhatLeftItBeforeSpaceWentDown()
        {
            GameObject pad = new GameObject("Spring");
            GameObject crate = new GameObject("Crate");
            GameObject box = new GameObject("Box");
            try
            {
                pad.AddComponent<BoxCollider>().isTrigger = true;
                pad.AddComponent<Spring>();
                crate.AddComponent<Rigidbody>();
                crate.AddComponent<BoxCollider>();
                box.AddComponent<Rigidbody>();
                box.AddComponent<BoxCollider>();
                box.transform.position = new Vector3(50f, 0f, 0f);
                Frames(2);
                // The crate steps off the pad and the box steps on before Space goes down.
                crate.transform.position = new Vector3(-50f, 0f, 0f);
                box.transform.position = Vector3.zero;
                Frames(2);
                Input.SetKey(KeyCode.Space, true);
                EngineLoop.Tick(0.1f);
                Input.SetKey(KeyCode.Space, false);
                Frames(3);
                Assert.Equal(new Vector3(-50f, 0f, 0f), crate.transform.position);
                Assert.True(box.transform.position.y > 0f);
            }
            finally
            {
                Input.SetKey(KeyCode.Space, false);
                Object.Destroy(pad);
                Object.Destroy(crate);
                Object.Destroy(box);
                EngineLoop.Tick(0f);
            }
        }

        /// <summary>
        /// Without closeGravity the crate keeps useGravity on during the launch. With Space held
        /// from the first tick, a crate that entered in that same frame is launched. After thirty
        /// frames with Space up, the crate is put back on the pad, rests there for three frames,
        /// and is launched again within two frames of Space going down.
        /// </summary>
        [Fact]
        public void TheSpringPadLeavesGravityAloneUnlessToldAndALandedCrateWaitsForSpaceAgain()
        {
            GameObject pad = new GameObject("Spring");
            GameObject crate = new GameObject("Crate");
            try
            {
                pad.AddComponent<BoxCollider>().isTrigger = true;
                pad.AddComponent<Spring>();
                Rigidbody body = crate.AddComponent<Rigidbody>();
                crate.AddComponent<BoxCollider>();
                Input.SetKey(KeyCode.Space, true);
                EngineLoop.Tick(0.1f);
                Frames(3);
                Assert.True(body.useGravity);
                Assert.True(crate.transform.position.y > 0f);
                Input.SetKey(KeyCode.Space, false);
                Frames(30);

                // Back on the pad, it rests until Space goes down again.
                crate.transform.position = Vector3.zero;
                Frames(3);
                Assert.Equal(Vector3.zero, crate.transform.position);
                Input.SetKey(KeyCode.Space, true);
                Frames(2);
                Assert.True(crate.transform.position.y > 0f);
            }
            finally
            {
                Input.SetKey(KeyCode.Space, false);
                Object.Destroy(pad);
                Object.Destroy(crate);
                EngineLoop.Tick(0f);
            }
        }
    }
}
