/*
 * Play-through tests that drive the started game the way a player would. Each test runs inside its
 * own game scope opened in a using block. Items and relations are set through console commands,
 * whose Execute returns whether the command succeeded. Time moves by ticking the engine loop, and
 * the tests then read the player, actors and modules directly. Frames, SceneObjects, Interact and
 * TestPrefab come from DungeonWeatherTests through the static import, and dialogue is seen only
 * through message subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commonder;
using Cyrivan;
using Cyrivan.ActorNs;
using Cyrivan.Conversations;
using Cyrivan.DungeonModuleNs;
using Cyrivan.FavorSystemNs;
using Cyrivan.MessageSystem;
using Cyrivan.MG;
using Cyrivan.ModuleNs;
using Cyrivan.ScenarioNs;
using Cyrivan.UISystemNs;
using InControl;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using static Game.Tests.DungeonWeatherTests;

namespace Game.Tests
{
    // Items and tools in hand (an item without strokes, the voxel drill), the proposal, and a death
    // in a trial run, from the start as the player meets them.
    public class ItemsToolsTrialTests
    {
        /// <summary>
        /// Villager id used by the proposal test; the same number is also written out inside the
        /// SetNpcRelation command string, so the two must be changed together.
        /// </summary>
        const int Emily = 4000001;

        [Fact]
        public void HoldingAnAppleClicksOnASlimeHurtIt()
        {
            using (CollisionJobsTests.Start())
            {
                Assert.True(Cmd.Self.Execute("AddPackageItem 1500000 1"));
                // Adding the item through the command is enough to put it in the player's hand,
                // which the clicks below rely on.
                Assert.Equal(1500000, Player.Self.GetHoldItem().ItemBase.ID);
                Actor slime = CollisionJobsTests.SlimeAhead();
                float hp = slime.hp;
                CollisionJobsTests.Click();
                CollisionJobsTests.Click();
                Assert.True(slime.hp < hp);
            }
        }

        [Fact]
        public void HoldingAttackWithTheDrillInTheVoxelDungeonDigsItsTerrainForStamina()
        {
            using (new StartedGame())
            {
                Frames(2);
                SceneObjects(Scenes.Voxeldungeon, "Dev/VoxelDungeon");
                ScenarioModule.Self.LoadScenario(Scenes.Voxeldungeon);
                Frames(3);
                Assert.True(Cmd.Self.Execute("AddPackageItem 1006001 1"));
                // The player stands before the stone stamped into the terrain (x 3 to 5), facing it.
                Player.Self.GamePos = new Vector3(2f, 10f, 0f);
                // A yaw of 90 degrees turns the forward axis from +z to +x, so the player at x 2
                // faces the stone that starts at x 3.
                Player.Self.GameRot = Quaternion.Euler(0f, 90f, 0f);
                float stamina = Player.Self.Stamina;
                InputManager.SetMouse(Mouse.LeftButton, true);
                for (int i = 0; i < 20; i++)
                {
                    EngineLoop.Tick(0.1f);
                }
                InputManager.SetMouse(Mouse.LeftButton, false);
                // Cell (3, 11, 0) is the stone's nearest column, one above the player's y of 10; a
                // volume of 0 means it was dug away.
                Assert.Equal(0, VoxelTerrainUtils.ReadVoxel(3, 11, 0).Volume);
                Assert.True(Player.Self.Stamina < stamina);
            }
        }

        [Fact]
        public void EmilyAsALoverTakesTheProposalWithTheRingAndWedsTheNextMorning()
        {
            using (new StartedGame())
            {
                ScenarioModule.Self.LoadScenario(Scenes.Main);
                Frames(2);
                Actor emily = ActorMgr.Self.Get(Emily);
                FavorManager.Self.DebutProcess(Emily);
                Assert.True(Cmd.Self.Execute("SetNpcRelation 4000001 13"));
                FavorManager.Self.GainFavorValue(Emily, 1000, false);
                List<string> menu = null;
                List<string> lines = new List<string>();
                Action<int> click = null;
                // The choice menu message carries the option list at index 0 and the click
                // callback at index 2; keeping both lets the test pick an option by its text
                // rather than by a fixed position.
                MessageManager.Instance.Subscribe("ShowCommunicateChoice", a => { menu = (List<string>)a[0]; click = (Action<int>)a[2]; });
                // Every dialog line is appended, but the callback is replaced only when the
                // message carries one, so click always points at the latest handler offered.
                MessageManager.Instance.Subscribe("ShowDialogChoice", a => { lines.Add((string)a[0]); if (a[2] != null) click = (Action<int>)a[2]; });

                // Without the ring she says so (her "lacks the item" line).
                ConversationManager.Self.Talk2Npc(emily);
                Assert.Contains("Propose", menu);
                click(menu.IndexOf("Propose"));
                Frames(2);
                Assert.Equal("Maybe later.", lines.Last());
                click(0);

                // With it she takes it (her chance is below one, so a refusal may cost a ring).
                Assert.True(Cmd.Self.Execute("AddPackageItem 7000017 3"));
                // At most three attempts, one per ring added; the loop stops as soon as the latest
                // line is her acceptance, and the assert below fails if none of the three got it.
                for (int i = 0; i < 3 && lines.Last() != "I think so too."; i++)
                {
                    ConversationManager.Self.Talk2Npc(emily);
                    click(menu.IndexOf("Propose"));
                    Frames(2);
                    click(0);
                }
                Assert.Equal("I think so too.", lines.Last());
                // Acceptance alone does not make the marriage; it takes a night's sleep, as the
                // pair of asserts around SleepTillMorning checks.
                Assert.False(MGMgr.Self.IsMarriage(Emily));
                StartedGame.SleepTillMorning();
                Assert.True(MGMgr.Self.IsMarriage(Emily));
                Assert.Equal(FavorRelationshipType.Couple, FavorRelationshipData.GetRefData((int)FavorManager.Self.GetFavorObject(Emily).Relationship).type);
            }
        }

        [Fact]
        public void ADeathOnATrialFloorSpendsALifeAtTheRoomsRebirthPointAndWithNoneLeftEndsTheRunInMain()
        {
            using (new StartedGame())
            {
                Frames(2);
                TrialRandomDungeonManager trial = Module<TrialRandomDungeonManager>.Self;
                SceneObjects("TrialDungeon", "Dev/TrialDungeon");
                Interact(Object.Instantiate(TestPrefab("Dev/TrialEntrance")).transform);
                UIStateComm.Instance.UiRoot.GetComponentInChildren<LevelSelectorUI>().GetComponentsInChildren<Button>()[0].onClick.Invoke();
                Frames(4);
                // A run starts with three revives; every death below is checked against this
                // count.
                Assert.Equal(3, trial.ReviveCount);

                // The player is in the first room, whose rebirth point he may take; the monster is hurt.
                RD_RoomInfo room = trial.controller.DunGen.StartRoom.GetComponent<RD_RoomInfo>();
                Actor monster = trial.monsterList[0].actor;
                // Hp is set to 1 so the assert after the death can show that a revive refills the
                // monster to full.
                monster.hp = 1f;
                // Each KillActor 0 here is a death of the player: the revive count drops by one
                // per call.
                Assert.True(Cmd.Self.Execute("KillActor 0"));
                Frames(40);
                Assert.NotEqual(UIStateMgr.StateType.EscPanel, UIStateMgr.Instance.currentState.type);
                Assert.True(Player.Self.actor.alive);
                Assert.Equal(2, trial.ReviveCount);
                Assert.Equal(room.rebirthPoint.position.x, Player.Self.GamePos.x, 3);
                Assert.Equal(room.rebirthPoint.position.z, Player.Self.GamePos.z, 3);
                Assert.Equal(1f, monster.hpPercent);
                Assert.Equal("TrialDungeon", ScenarioModule.Self.CurrentScenarioName);

                // Three more deaths: the first two spend the remaining two revives and the third,
                // with none left, ends the run.
                for (int lives = 2; lives >= 0; lives--)
                {
                    Assert.True(Cmd.Self.Execute("KillActor 0"));
                    Frames(40);
                }
                // With the run over, the player is back in the main scenario, the trial's rule is
                // cleared and the player is alive again.
                Assert.Equal(Scenes.Main, ScenarioModule.Self.CurrentScenarioName);
                Assert.Null(trial.rule);
                Assert.True(Player.Self.actor.alive);
            }
        }
    }
}
