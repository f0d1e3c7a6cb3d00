using System.Collections.Generic;
using Cyrivan;
using Cyrivan.AttrNs;
using Cyrivan.HomeNs;
using Cyrivan.InputSolutionNs;
using Cyrivan.ItemSystem;
using Cyrivan.MessageSystem;
using Cyrivan.ScenarioInfo;
using InControl;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    // The player area: the input modes, the jet pack, the battle state, held equipment, wake-up.
    public class PlayerTests
    {
        static void Tap(Key key)
        {
            InputManager.SetKey(key, true);
            EngineLoop.Tick(0.02f);
            InputManager.SetKey(key, false);
            EngineLoop.Tick(0.02f);
        }

        [Fact]
        public void TheCharacterEditorModeTurnsTheModelWhileTheStickIsHeldAndLeavesOnEsc()
        {
            using (new StartedGame())
            {
                List<string> heard = new List<string>();
                MessageManager.Instance.Subscribe("UIOtherPlayerEditUIRotateActor", o => heard.Add("rotate " + o[0]));
                MessageManager.Instance.Subscribe("PlayerEditUIExit", o => heard.Add("exit"));
                InputSolutionModule.Self.Set(SolutionType.PlayerEditUI, new PlayerEditUISolution());
                InputSolutionModule.Self.Push(SolutionType.PlayerEditUI);

                InputManager.SetKey(Key.D, true);
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                InputManager.SetKey(Key.D, false);
                EngineLoop.Tick(0.02f);
                Assert.Equal(new[] { "rotate 1", "rotate 1" }, heard);

                // Esc counts when it is let go.
                InputManager.SetKey(Key.Escape, true);
                EngineLoop.Tick(0.02f);
                Assert.Equal(2, heard.Count);
                InputManager.SetKey(Key.Escape, false);
                EngineLoop.Tick(0.02f);
                Assert.Equal("exit", heard[2]);
            }
        }

        [Fact]
        public void MovingAnItemInTheBagEndsWithConfirmOrGivesUpOnEsc()
        {
            using (new StartedGame())
            {
                List<object> ends = new List<object>();
                MessageManager.Instance.Subscribe("UIOtherPackageExchange", o => ends.Add(o[0]));
                InputSolutionModule.Self.Set(SolutionType.PackageUI_Exchange, new PackageExchangeSolution());
                InputSolutionModule.Self.Push(SolutionType.PackageUI_Exchange);
                Tap(Key.Return);
                Tap(Key.Escape);
                Assert.Equal(new object[] { true, false }, ends);
            }
        }

        class Wearer : JetPack.IWearer
        {
            public bool prepared;
            public int begins;
            public int ends;
            public Vector3 moved;

            public void BeginChange() { begins++; }
            public bool Prepared() { return prepared; }
            public void ChangePos(Vector3 deltaPos) { moved += deltaPos; }
            public void EndChange() { ends++; }
        }

        [Fact]
        public void TheJetPackFliesWhileFiredAndStopsTheFirstFrameWithoutFire()
        {
            using (new StartedGame())
            {
                JetPack pack = Object.Instantiate(Resources.Load<GameObject>("JetPack")).GetComponent<JetPack>();
                Wearer wearer = new Wearer();
                pack.SetWearer(wearer);

                pack.Fire();
                EngineLoop.Tick(0.1f);
                Assert.False(pack.IsFire);
                Assert.Equal(0, wearer.begins);

                wearer.prepared = true;
                pack.Direction = Vector3.forward;
                for (int i = 0; i < 5; i++)
                {
                    pack.Fire();
                    EngineLoop.Tick(0.1f);
                }
                Assert.Equal(1, wearer.begins);
                Assert.Equal(1.5f, wearer.moved.y, 3);
                Assert.Equal(2f, wearer.moved.z, 3);

                EngineLoop.Tick(0.1f);
                Assert.False(pack.IsFire);
                Assert.Equal(1, wearer.ends);

                pack.Fire();
                Object.Destroy(pack.gameObject);
                EngineLoop.Tick(0.1f);
                Assert.Equal(2, wearer.ends);
            }
        }

        [Fact]
        public void TheBattleStateLastsFiveSecondsAfterTheLastEntry()
        {
            PlayerAttackState state = new PlayerAttackState();
            List<bool> changes = new List<bool>();
            state.eventor += arg => changes.Add(arg.enter);
            state.Init();

            state.Enter();
            state.Update(4f);
            state.Enter();
            state.Update(4f);
            Assert.True(state.InAttack);
            state.Update(1.5f);
            Assert.False(state.InAttack);
            state.Exit();
            Assert.Equal(new[] { true, false }, changes);
        }

        [Fact]
        public void HeldEquipmentAddsItsAttributesUntilItBreaks()
        {
            using (new StartedGame())
            {
                ItemEquipmentCmpt axe = ItemObject.CreateItem(1004001).GetComponent<ItemEquipmentCmpt>();
                AttrData data = new AttrData();
                axe.CreateAttrModifier().Apply(data, data);
                Assert.Equal(5f, data.Attack);

                while (!axe.ComsumeDurability())
                {
                }
                Assert.Null(axe.CreateAttrModifier());
            }
        }

        [Fact]
        public void ThePlayerWakesAtThePointOfTheHouseLevel()
        {
            using (new StartedGame())
            {
                PMPoint point = PMInfoMgr.Self.GetInfo<PMPoint>(HomeUpgradeMgr.Self.GetPlayerWakeUpPoint(1));
                Assert.Equal(new Vector3(4, 0, 3), point.pos);
                Assert.Equal(180f, point.rot.eulerAngles.y, 3);
                Assert.Null(HomeUpgradeMgr.Self.GetPlayerWakeUpPoint(5));
                Assert.Null(PMInfoMgr.Self.GetInfo<PMPoint>(null));
                Assert.Null(PMInfoMgr.Self.GetInfo<PMSphere>("PlayerWakeUp1"));
            }
        }
    }
}
