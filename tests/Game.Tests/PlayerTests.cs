/*
 * Checks the player's side of play by driving a started game through simulated keys and mouse
 * buttons, console commands and direct calls, then asserting on state and on the messages it
 * broadcasts. Tap and Hold press a key, tick the engine and release it, so every input lands on a
 * known frame. KillThePlayer and Monster set up scenes that several tests share. The jet pack and
 * battle-state tests use their own objects: a recording Wearer, or a PlayerAttackState driven by
 * hand.
 */
using System.Collections.Generic;
using System;
using Cyrivan;
using Cyrivan.ACT;
using Cyrivan.ActorNs;
using Cyrivan.AimSystemNs;
using Cyrivan.ArchiveNs;
using Cyrivan.AttrNs;
using Cyrivan.HomeNs;
using Cyrivan.InputSolutionNs;
using Cyrivan.ItemSystem;
using Cyrivan.MessageSystem;
using Cyrivan.PlayerAbilityNs;
using Cyrivan.PlayerOperateNs;
using Cyrivan.ScenarioInfo;
using Cyrivan.UISystemNs;
using Fenbemex;
using InControl;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    // The player area: the input modes, the jet pack, the battle state, held equipment, wake-up.
    public class PlayerTests
    {
        /// <summary>
        /// One press and one release, each followed by a 0.02 s tick. Code that reacts on release
        /// therefore sees the key go up within this call.
        /// </summary>
        internal static void Tap(Key key)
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
                // The listeners record each message as text, so the later asserts check both which
                // messages arrived and in what order.
                MessageManager.Instance.Subscribe("UIOtherPlayerEditUIRotateActor", o => heard.Add("rotate " + o[0]));
                MessageManager.Instance.Subscribe("PlayerEditUIExit", o => heard.Add("exit"));
                InputSolutionModule.Self.Set(SolutionType.PlayerEditUI, new PlayerEditUISolution());
                InputSolutionModule.Self.Push(SolutionType.PlayerEditUI);

                // The key stays down for two ticks and comes up on the third. The expected two
                // "rotate 1" entries show that rotation is sent once per frame while the key is
                // held, and never on the release frame.
                InputManager.SetKey(Key.D, true);
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                InputManager.SetKey(Key.D, false);
                EngineLoop.Tick(0.02f);
                // The "1" is the first message argument, turned into text.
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
                // Return is expected to end the exchange with true and Escape with false. Both
                // taps happen under the one pushed solution.
                Tap(Key.Return);
                Tap(Key.Escape);
                Assert.Equal(new object[] { true, false }, ends);
            }
        }

        /// <summary>
        /// Records the calls the jet pack makes on its wearer: begins and ends count BeginChange
        /// and EndChange, and moved adds up every displacement. Prepared returns the flag the test
        /// sets.
        /// </summary>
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

                // The wearer is not prepared yet, so firing must neither start a change nor leave
                // the pack in its fired state.
                pack.Fire();
                EngineLoop.Tick(0.1f);
                Assert.False(pack.IsFire);
                Assert.Equal(0, wearer.begins);

                // Fire is called once per frame, five times. Only the first frame should call
                // BeginChange.
                wearer.prepared = true;
                pack.Direction = Vector3.forward;
                for (int i = 0; i < 5; i++)
                {
                    pack.Fire();
                    EngineLoop.Tick(0.1f);
                }
                Assert.Equal(1, wearer.begins);
                // Moved sums the five fired ticks: 1.5 up and 2 forward in total, compared to
                // three decimal places.
                Assert.Equal(1.5f, wearer.moved.y, 3);
                Assert.Equal(2f, wearer.moved.z, 3);

                // A tick with no Fire call is enough for the pack to stop and call EndChange once.
                EngineLoop.Tick(0.1f);
                Assert.False(pack.IsFire);
                Assert.Equal(1, wearer.ends);

                // Destroying the pack while it is fired must still call EndChange, which brings
                // the count to 2.
                pack.Fire();
                Object.Destroy(pack.gameObject);
                EngineLoop.Tick(0.1f);
                Assert.Equal(2, wearer.ends);
            }
        }

        [Fact]
        public void TheBattleStateLastsFiveSecondsAfterTheLastEntry()
        {
            // PlayerAttackState is driven by hand, with no started game: time advances only
            // through Update, and eventor reports every change of state.
            PlayerAttackState state = new PlayerAttackState();
            List<bool> changes = new List<bool>();
            state.eventor += arg => changes.Add(arg.enter);
            state.Init();

            // Timeline: enter at 0, 4 s pass, enter again, and 4 s pass, so it is still in battle
            // 4 s after the last entry. Another 1.5 s makes 5.5 s, past five, and the state ends.
            state.Enter();
            state.Update(4f);
            state.Enter();
            state.Update(4f);
            Assert.True(state.InAttack);
            state.Update(1.5f);
            Assert.False(state.InAttack);
            state.Exit();
            // The second Enter raised no event because the state was already in battle, so the
            // only changes are one true and one false.
            Assert.Equal(new[] { true, false }, changes);
        }

        [Fact]
        public void HeldEquipmentAddsItsAttributesUntilItBreaks()
        {
            using (new StartedGame())
            {
                ItemEquipmentCmpt axe = ItemObject.CreateItem(1004001).GetComponent<ItemEquipmentCmpt>();
                AttrData data = new AttrData();
                // The modifier writes into the same AttrData it reads from. The asserted attack of
                // 5 is what the item adds.
                axe.CreateAttrModifier().Apply(data, data);
                Assert.Equal(5f, data.Attack);

                // The loop runs until ComsumeDurability returns true, meaning the item has broken.
                // After that CreateAttrModifier gives null, so the item adds nothing.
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
                // The house-level number is turned into a point name, and that name is looked up
                // as a PMPoint.
                PMPoint point = PMInfoMgr.Self.GetInfo<PMPoint>(HomeUpgradeMgr.Self.GetPlayerWakeUpPoint(1));
                Assert.Equal(new Vector3(4, 0, 3), point.pos);
                Assert.Equal(180f, point.rot.eulerAngles.y, 3);
                // Three null cases: level 5 has no wake-up point, a null name finds nothing, and a
                // name asked for under a different info type gives null.
                Assert.Null(HomeUpgradeMgr.Self.GetPlayerWakeUpPoint(5));
                Assert.Null(PMInfoMgr.Self.GetInfo<PMPoint>(null));
                Assert.Null(PMInfoMgr.Self.GetInfo<PMSphere>("PlayerWakeUp1"));
            }
        }
        /// <summary>
        /// Holds the key for a number of 0.1 s ticks, then releases it and adds one more tick.
        /// Hold(W, 10) therefore covers 1 s held plus 0.1 s after release.
        /// </summary>
        internal static void Hold(Key key, int frames)
        {
            InputManager.SetKey(key, true);
            for (int i = 0; i < frames; i++)
            {
                EngineLoop.Tick(0.1f);
            }
            InputManager.SetKey(key, false);
            EngineLoop.Tick(0.1f);
        }

        [Fact]
        public void ANewGameMakesThePlayerWhoWalksJumpsAndRollsByTheKeys()
        {
            using (new StartedGame())
            {
                Player player = Player.Self;
                Assert.NotNull(player.actor);
                // A new game starts with the Gaming input solution, so the keys below reach the
                // player's movement.
                Assert.Equal(SolutionType.Gaming, InputSolutionModule.Self.Current);
                EngineLoop.Tick(0.1f);
                Vector3 from = player.GamePos;

                // W walks the way the following camera looks.
                Hold(Key.W, 10);
                // 1 s of walking is expected to cover between 5 and 10 units.
                Assert.InRange(Vector3.Distance(player.GamePos, from), 5f, 10f);

                // Space is down for a single 0.1 s tick; the jump must already be running once the
                // key is released.
                InputManager.SetKey(Key.Space, true);
                EngineLoop.Tick(0.1f);
                InputManager.SetKey(Key.Space, false);
                Assert.True(player.IsActionRunning(ACType.Jump));
                for (int i = 0; i < 20; i++)
                {
                    EngineLoop.Tick(0.1f);
                }

                // A roll costs 40 stamina, which comes back after 1.5 s of rest.
                Tap(Key.LeftControl);
                // The roll takes stamina from 100 to 60. The roll happens inside Tap, so 60 is
                // read straight after it.
                Assert.Equal(60f, player.actor.Vp);
                // 12 ticks is 1.2 s, shorter than the 1.5 s rest, so stamina must still be exactly
                // 60.
                for (int i = 0; i < 12; i++)
                {
                    EngineLoop.Tick(0.1f);
                }
                Assert.Equal(60f, player.actor.Vp);
                for (int i = 0; i < 10; i++)
                {
                    EngineLoop.Tick(0.1f);
                }
                // After 10 more ticks, 2.2 s have passed since the roll, and recovery has only
                // begun. Hence a range rather than a full 100.
                Assert.InRange(player.actor.Vp, 70f, 90f);
            }
        }

        [Fact]
        public void TheJetPackLiftsThePlayerWhileJumpIsHeld()
        {
            using (new StartedGame())
            {
                Player player = Player.Self;
                float ground = player.GamePos.y;
                // ToggleJetPack switches the pack on here and off again further down.
                player.ToggleJetPack();
                Assert.True(player.IsEquipedJetPack);
                Hold(Key.Space, 10);
                // Holding jump for 10 ticks must lift the player more than 1 unit above the
                // starting height.
                Assert.True(player.GamePos.y > ground + 1f);

                player.ToggleJetPack();
                EngineLoop.Tick(0.1f);
                Assert.False(player.IsEquipedJetPack);
                // Without it the player falls back to the ground it took off from.
                for (int i = 0; i < 20; i++)
                {
                    EngineLoop.Tick(0.1f);
                }
                // Twenty ticks, 2 s, is enough for the player to fall to exactly the starting
                // height, compared to three decimal places.
                Assert.Equal(ground, player.GamePos.y, 3);
                Assert.True(player.actor.IsGround());
            }
        }

        [Fact]
        public void ABreakUpKeepsTheVillagerFromConfessionAndDatesForSevenDaysAndIsSaved()
        {
            using (new StartedGame())
            {
                EngineLoop.Tick(0.02f);
                Player player = Player.Self;
                ActorMgr.Self.CreateActor(4000001, 4000001);
                Action<int> answer = null;
                // BreakUp shows a choice dialog. The third message argument is the callback that
                // receives the chosen index, and the test keeps it so it can answer.
                MessageManager.Instance.Subscribe("ShowDialogChoice", o => answer = (Action<int>)o[2]);
                // Cancelling keeps nothing from her.
                player.BreakUp(4000001);
                // Index 1 cancels, so expressing feelings is still allowed. Index 0 confirms the
                // break-up, which blocks both expressing feelings and engagement.
                answer(1);
                Assert.True(player.CanExpress(4000001));
                player.BreakUp(4000001);
                answer(0);
                Assert.False(player.CanExpress(4000001));
                Assert.False(player.CanEngagement(4000001));

                player.ActorName = "Ann";
                // The name is saved, then changed, then the save is loaded back. The asserts use
                // Player.Self afresh, and check that both the name and the engagement block came
                // from the save.
                Singleton<Archive>.Instance.SaveCurPlayer();
                player.ActorName = "Bob";
                Singleton<Archive>.Instance.LoadCurPlayer();
                Assert.Equal("Ann", Player.Self.ActorName);
                Assert.False(Player.Self.CanEngagement(4000001));

                // Moving the clock seven days ahead plus one tick lifts the block on expressing
                // feelings.
                TimeManager.Self.SetDateTime(TimeManager.Self.DateTime.AddDays(7.0), false, TimeManager.JumpingType.Test);
                EngineLoop.Tick(0.1f);
                Assert.True(Player.Self.CanExpress(4000001));
            }
        }

        [Fact]
        public void LevelsGainedGiveAbilityPoints()
        {
            using (new StartedGame())
            {
                EngineLoop.Tick(0.1f);
                // 150 experience gives level 2 and one ability point. 300 more gives level 3, and
                // both points are still free because none were spent.
                Player.Self.AddExp(150);
                Assert.Equal(2, Player.Self.ActorLevel);
                Assert.Equal(1, PlayerAbilityModule.Self.TotalPoint);
                Player.Self.AddExp(300);
                Assert.Equal(3, Player.Self.ActorLevel);
                Assert.Equal(2, PlayerAbilityModule.Self.FreePoint);
            }
        }

        [Fact]
        public void LockOnTakesTheNearestEnemyInReachAndSwitchesToTheNext()
        {
            using (new StartedGame())
            {
                EngineLoop.Tick(0.1f);
                Player.Self.GamePos = Vector3.zero;
                // Monsters get faction 2 and sit at x = 3, 8 and 30 from the player at the origin.
                // The actor at x = 1 is closer than any of them but keeps its own faction.
                Actor near = Monster(50, 3f);
                Actor next = Monster(51, 8f);
                Monster(52, 30f);
                Actor villager = ActorMgr.Self.CreateActor(53, 4000001);
                villager.gamePos = new Vector3(1f, 0, 0);
                EngineLoop.Tick(0.1f);

                // The first lock takes the monster at 3 rather than the closer actor at 1.
                // Switching goes on to the one at 8 and never to the one at 30.
                Player.Self.LockEnemy();
                Assert.Same(near, Player.Self.LockedActor);
                Player.Self.SwitchLockEnemy();
                Assert.Same(next, Player.Self.LockedActor);
                // Calling LockEnemy while a target is locked releases it.
                Player.Self.LockEnemy();
                Assert.Null(Player.Self.LockedActor);
            }
        }

        /// <summary>
        /// Creates an actor and places it at distance x along the x axis, in faction 2, for the
        /// lock-on test.
        /// </summary>
        static Actor Monster(int id, float x)
        {
            Actor monster = ActorMgr.Self.CreateActor(id, 3000001);
            monster.factionId = 2;
            monster.gamePos = new Vector3(x, 0, 0);
            return monster;
        }

        [Fact]
        public void OperationsCostTheirStaminaUnlessCostsAreOff()
        {
            using (new StartedGame())
            {
                PlayerOperateModule operate = PlayerOperateModule.Self;
                // At 5 stamina per Compound, 100 stamina allows 20. Two Compounds cost 10 and
                // leave 90.
                Assert.Equal(20, operate.MaxTimeOf(OperateType.Compound));
                operate.ConsumeStamina(OperateType.Compound, 2);
                Assert.Equal(90f, Player.Self.Stamina);
                // PK ten times is more than the remaining stamina allows, and a negative money
                // amount is refused.
                Assert.False(operate.HaveEnoughStamina(OperateType.PK, 10));
                Assert.False(operate.ConsumeMoney(-10));

                // With costs switched off, the limit becomes int.MaxValue. The reset brings the
                // Compound cost back to 5.
                operate.SetStaminaZeroValue();
                Assert.Equal(int.MaxValue, operate.MaxTimeOf(OperateType.Compound));
                operate.ResetStaminaToDefaultValue();
                Assert.Equal(5f, operate.GetStaminaValue(OperateType.Compound));
            }
        }

        [Fact]
        public void HoldingAToolAimsAtItsKindOfTarget()
        {
            using (new StartedGame())
            {
                Player.Self.bag.AddItem(ItemObject.CreateItem(1004001), false);
                ItemBar bar = Player.Self.bag.itemBar;
                // The index of the first filled item-bar slot is the added item's slot, and
                // holding it sets the aim device to Tree.
                Player.Self.SetItembarIndex(Array.FindIndex(bar.itemBarItems, item => item != null));
                Assert.Equal((int)AimDeviceEnum.Tree, AimSystem.Self.CurrentAimDeviceId);
            }
        }

        [Fact]
        public void TheNumberKeysPickTheItemBarsSlotAndTheHeldFoodsKeyAgainEatsIt()
        {
            using (new StartedGame())
            {
                EngineLoop.Tick(0.1f);
                // The asserts show that AddToolItem puts the pickaxe in slot 2 and the axe in slot
                // 1.
                Assert.True(Commonder.Cmd.Self.Execute("AddToolItem"));
                Tap(Key.Key2);
                Assert.NotNull(Player.Self.HoldingObj.GetComponent<Cyrivan.EquipmentNs.PickAxe>());
                Tap(Key.Key1);
                Assert.NotNull(Player.Self.HoldingObj.GetComponent<Cyrivan.EquipmentNs.Axe>());

                // The apples go to the first free slot, the fifth; a player short of stamina eats.
                Assert.True(Commonder.Cmd.Self.Execute("AddPackageItem 1500000 2"));
                Assert.True(Commonder.Cmd.Self.Execute("StaminaChange -20"));
                // The first press of 5 holds the apples. The second eats one, which works only
                // because stamina was lowered by 20, leaving 1 of the 2.
                Tap(Key.Key5);
                Tap(Key.Key5);
                Assert.Equal(1, Player.Self.bag.itemBar.itemBarItems[4].Number);
            }
        }

        [Fact]
        public void TheFirstClickEntersBattleTheNextAttacksAndBattleEndsAfterAQuietSpell()
        {
            using (new StartedGame())
            {
                Player player = Player.Self;
                EngineLoop.Tick(0.1f);
                // The first full click only puts the actor in battle and starts no attack.
                InputManager.SetMouse(Mouse.LeftButton, true);
                EngineLoop.Tick(0.1f);
                InputManager.SetMouse(Mouse.LeftButton, false);
                EngineLoop.Tick(0.1f);
                Assert.True(player.actor.InBattle);
                Assert.False(player.IsActionRunning(ACType.Attack));

                // A second click, released after one tick, starts the attack.
                InputManager.SetMouse(Mouse.LeftButton, true);
                EngineLoop.Tick(0.1f);
                InputManager.SetMouse(Mouse.LeftButton, false);
                Assert.True(player.IsActionRunning(ACType.Attack));
                // 60 ticks is 6 s with no input, which is past the five seconds that battle lasts
                // after the last entry, so both the attack state and the battle end.
                for (int i = 0; i < 60; i++)
                {
                    EngineLoop.Tick(0.1f);
                }
                Assert.False(player.AttackState.InAttack);
                Assert.False(player.actor.InBattle);
            }
        }

        static void KillThePlayer()
        {
            // The first tick lets the started game settle before the kill command is run.
            EngineLoop.Tick(0.1f);
            // The player dies on the next frame; the death menu comes the frame after.
            Assert.True(Commonder.Cmd.Self.Execute("KillActor 0"));
            EngineLoop.Tick(0.02f);
            EngineLoop.Tick(0.02f);
        }

        [Fact]
        public void LoadingOnTheDeathMenuGivesPlayBackAsANewGamesStartDoes()
        {
            using (new StartedGame())
            {
                // The morning's save, then a death.
                StartedGame.SleepTillMorning();
                KillThePlayer();
                Transform ui = UIStateComm.Instance.uiRoot.transform;
                ui.Find("EscPanel/Save").GetComponent<Button>().onClick.Invoke();
                ui.Find("ArchiveUI/Load").GetComponent<Button>().onClick.Invoke();
                EngineLoop.Tick(0.1f);
                // After the load, EscPanel is gone and time runs at normal speed again. Walking
                // then covers the same 5 to 10 units as in a new game.
                Assert.Null(ui.Find("EscPanel"));
                Assert.Equal(1f, Time.timeScale);
                Vector3 from = Player.Self.GamePos;
                Hold(Key.W, 10);
                Assert.InRange(Vector3.Distance(Player.Self.GamePos, from), 5f, 10f);
            }
        }

        [Fact]
        public void APlayerRevivedAfterDeathIsBackInPlayAndAttacks()
        {
            using (new StartedGame())
            {
                KillThePlayer();
                // ReviveActor 0 brings the player back from the death menu. One tick later the
                // menu is gone and time runs at normal speed.
                Assert.True(Commonder.Cmd.Self.Execute("ReviveActor 0"));
                EngineLoop.Tick(0.1f);
                Assert.Null(UIStateComm.Instance.uiRoot.transform.Find("EscPanel"));
                Assert.Equal(1f, Time.timeScale);
                InputManager.SetMouse(Mouse.LeftButton, true);
                EngineLoop.Tick(0.1f);
                InputManager.SetMouse(Mouse.LeftButton, false);
                EngineLoop.Tick(0.1f);
                // As in battle from rest, the first click only enters battle, and the second click
                // must start the attack.
                InputManager.SetMouse(Mouse.LeftButton, true);
                EngineLoop.Tick(0.1f);
                InputManager.SetMouse(Mouse.LeftButton, false);
                Assert.True(Player.Self.IsActionRunning(ACType.Attack));
            }
        }
    }
}
