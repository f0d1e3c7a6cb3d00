/*
 * Tests of components that depend on the engine loop. Each test drives EngineLoop.Tick with a
 * chosen delta and checks what updates, destroy hooks, following and a slot machine reel have done
 * after a known number of frames. State is shared across the process, so each test destroys the
 * objects it made. Private members of the slot machine are reached through reflection, with the
 * Set helper for its fields.
 */
using System;
using System.Collections;
using System.Reflection;
using Cyrivan;
using Cyrivan.MiniGameNs;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in keeps one scene and one clock for the whole process, as Unity's player does.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public class EngineLoopTests
    {
        /// <summary>
        /// Counts the calls it receives, so the test can see how many updates and destroy hooks the
        /// managers ran.
        /// </summary>
        class Hooks : IUpdatabele, IDestroyable
        {
            public int updates;
            public int destroys;
            public void Update() { updates++; }
            public void Destroy() { destroys++; }
        }

        [Fact]
        public void SingletonRunnerDrivesUpdatesAndRunsDestroyHooksAtEndOfFrame()
        {
            Hooks hooks = new Hooks();
            Singleton<UpdateMgr>.Instance.Register(hooks);
            Singleton<DestroyMgr>.Instance.Register(hooks);
            SingletonRunner.Launch();
            // Found by name, so that its destruction can be checked after Terminate.
            GameObject runner = GameObject.Find("SingletonRunner");

            EngineLoop.Tick(0.02f);
            EngineLoop.Tick(0.02f);
            Assert.Equal(2, hooks.updates);

            SingletonRunner.Terminate();
            // Terminate does not remove the runner at once. It still exists until the next tick,
            // when the destroy hook runs exactly once and the object is gone.
            Assert.True(runner);
            EngineLoop.Tick(0.02f);
            Assert.Equal(1, hooks.destroys);
            Assert.True(runner == null);
        }

        [Fact]
        public void AutoFollowItemIsGoneAfterTheFrameItMeetsItsTarget()
        {
            GameObject player = new GameObject("player");
            // The target starts 100 units away. After three ticks of 0.5 the item is still 12 to
            // 13 units short, and the fourth tick brings it to the target, where it removes
            // itself.
            player.transform.position = new Vector3(100f, 0f, 0f);
            GameObject item = new GameObject("item");
            item.AddComponent<AutoFollow>().target = player.transform;

            for (int i = 0; i < 3; i++)
            {
                EngineLoop.Tick(0.5f);
            }
            Assert.True(item);
            Assert.InRange(Vector3.Distance(item.transform.position, player.transform.position), 12f, 13f);

            EngineLoop.Tick(0.5f);
            Assert.True(item == null);
            Object.Destroy(player);
        }

        [Fact]
        public void SlotMachineReelSpinsEachFrameAndReportsItsStopAfterTheBrakingTime()
        {
            GameObject machine = new GameObject("slot");
            SlotMachineScroller scroller = machine.AddComponent<SlotMachineScroller>();
            // The reel type is a private nested class, so it is created and filled through
            // reflection. A field name that doesn't match makes GetField return null, and the
            // SetValue call then throws.
            Type reelType = typeof(SlotMachineScroller).GetNestedType("scrollType", BindingFlags.NonPublic);
            object reel = Activator.CreateInstance(reelType);
            Transform drum = new GameObject("drum").transform;
            reelType.GetField("scroller").SetValue(reel, drum);
            reelType.GetField("speed").SetValue(reel, 360f);
            reelType.GetField("StopDelayTime").SetValue(reel, 1f);
            // The private field needs a List of that exact nested type, so the generic list type
            // is built at run time.
            IList reels = (IList)Activator.CreateInstance(typeof(System.Collections.Generic.List<>).MakeGenericType(reelType));
            reels.Add(reel);
            Transform hand = new GameObject("hand").transform;
            hand.SetParent(machine.transform);
            Set(scroller, "scrolls", reels);
            Set(scroller, "shakeHand", hand);
            Set(scroller, "shakeMaxAngle", 30f);
            Set(scroller, "Length", 10);
            bool stopped = false;
            // The callback only sets a flag, so the test can see when reel 0 reports its stop.
            scroller.SetScrollStopEvent(0, () => stopped = true);

            scroller.StartWork();
            EngineLoop.Tick(0.1f);
            EngineLoop.Tick(0.1f);
            // After two ticks of 0.1 the drum must have turned. The range 1 to 359 rules out no
            // movement as well as a turn that came back to zero.
            float spun = drum.localEulerAngles.x;
            Assert.InRange(spun, 1f, 359f);

            // Braking starts where the reel is.
            scroller.StopAScroll(0, 3);
            // Compared to one decimal place: starting to brake must not jump the drum.
            Assert.Equal(spun, drum.localEulerAngles.x, 1);
            // Five ticks add up to 0.5, half of the reel's StopDelayTime of 1, so no stop has been
            // reported yet. Seven more bring the total to 1.2, past the delay.
            for (int i = 0; i < 5; i++)
            {
                EngineLoop.Tick(0.1f);
            }
            Assert.False(stopped);
            for (int i = 0; i < 7; i++)
            {
                EngineLoop.Tick(0.1f);
            }
            Assert.True(stopped);
            // OnEnd is called before the object is destroyed, so the machine finishes its work
            // first.
            scroller.OnEnd();
            Object.Destroy(machine);
        }

        /// <summary>
        /// Sets a private instance field by name. A public or static field is not found, and the
        /// call then throws.
        /// </summary>
        static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }
    }
}
