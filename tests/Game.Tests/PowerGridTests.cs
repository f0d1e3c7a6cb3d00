using Commonder;
using Cyrivan;
using Cyrivan.HomeNs;
using Cyrivan.ModuleNs;
using InControl;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The home's power grid as the player builds it: a generator and powered automata put down
    // from the bag on the farm.
    public class PowerGridTests
    {
        static string Loads(UnitObjInfo generator)
        {
            return generator.viewer.GetComponentInChildren<UITimeTipsCtr>(true).transform.Find("Load").GetComponent<TMPro.TextMeshProUGUI>().text;
        }

        [Fact]
        public void TheGeneratorPowersTheAutomataPutDownOnTheFarmTillItIsOffOrOverloaded()
        {
            using (HomeJobsTests.AtHome("8000002 1", "2000001 2", "8000005 1"))
            {
                // The generator ahead, fuelled with the wood picked by its number key (left click,
                // then the throw plays out) and turned on (F).
                UnitObjInfo info = HomeJobsTests.PutDown(8000002);
                PowerMachine generator = (PowerMachine)info.unit;
                Input.SetKey(KeyCode.Alpha1 + HomeJobsTests.BarSlot(2000001), true);
                HomeJobsTests.Frames(1);
                Input.SetKey(KeyCode.Alpha1 + HomeJobsTests.BarSlot(2000001), false);
                HomeJobsTests.Click();
                HomeJobsTests.Frames(30);
                HomeJobsTests.Tap(Key.F);
                Assert.True(generator.Machine.working);
                float full = generator.SurplusTime;
                HomeJobsTests.Minutes(30);
                Assert.InRange(generator.SurplusTime, full - 31f, full - 29f);

                // Walked on past the generator, a powered automata put down ahead and a run of its
                // recipe queued (F, Return, confirmed).
                PlayerTests.Hold(Key.S, 4);
                UnitObjInfo automata = HomeJobsTests.PutDown(8000005);
                HomeJobsTests.Tap(Key.F);
                HomeJobsTests.Tap(Key.Return);
                HomeJobsTests.ConfirmCount();
                HomeJobsTests.Tap(Key.Escape);
                AutomataMachineData machine = Module<AutomataMgr>.Self.GetMachine(((AutomataMachine)automata.unit).MachineId);
                // A second job waits for the first one's time.
                Assert.True(Module<AutomataMgr>.Self.AddItemToMachine(machine.machineId, 2000001, 1, 30f));
                HomeJobsTests.Minutes(10);
                Assert.Equal("1/2", Loads(info));
                Assert.True(machine.items[0].progress > 0f);
                Assert.Equal(0f, machine.items[1].progress);

                // Turned back to the generator and turned off (F), the recipe stops.
                PlayerTests.Hold(Key.W, 1);
                HomeJobsTests.Tap(Key.F);
                Assert.False(generator.Machine.working);
                float progress = machine.items[0].progress;
                HomeJobsTests.Minutes(10);
                Assert.Equal(progress, machine.items[0].progress);

                // On again, two more automata put down aside overload it.
                HomeJobsTests.Tap(Key.F);
                Assert.True(generator.Machine.working);
                for (int i = 0; i < 2; i++)
                {
                    PlayerTests.Hold(Key.D, 3);
                    Assert.True(Cmd.Self.Execute("AddPackageItem 8000005 1"));
                    HomeJobsTests.PutDown(8000005);
                }
                Assert.False(generator.Machine.working);
            }
        }
    }
}
