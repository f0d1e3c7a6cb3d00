using System.Collections.Generic;
using System.IO;
using Commonder;
using Cyrivan;
using Cyrivan.ActorNs;
using Cyrivan.ArchiveNs;
using Cyrivan.FavorSystemNs;
using Cyrivan.InputSolutionNs;
using Cyrivan.ItemSystem;
using Cyrivan.MailNs;
using Cyrivan.ModuleNs;
using Cyrivan.NminiGamesNs;
using Cyrivan.ScenarioNs;
using Cyrivan.TreeNs;
using MiniGame.DrawLine;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The debug console as the game has it: CCC_Cmd on the start object registers its commands on
    // the first frame, and typed lines run through Cmd.Self.Execute as the host hands them on.
    public class DebugConsoleTests
    {
        static StartedGame Start()
        {
            StartedGame game = new StartedGame();
            EngineLoop.Tick(0.02f);
            return game;
        }

        [Fact]
        public void TheStartsConsoleRunsItemAndClockCommandsAndRefusesBadLines()
        {
            using (Start())
            {
                ItemBag bag = Module<Player>.Self.bag;
                int money = bag.Money;
                Assert.True(Cmd.Self.Execute("AddMoney 250"));
                Assert.True(Cmd.Self.Execute("addpackageitem 2000001 3"));
                Assert.Equal(money + 250, bag.Money);
                Assert.Equal(3, bag.GetItemCount(2000001));

                Assert.False(Cmd.Self.Execute("AddMoney lots"));
                Assert.False(Cmd.Self.Execute("AddMoney"));
                Assert.Equal(money + 250, bag.Money);

                Assert.True(Cmd.Self.Execute("PauseTime"));
                Assert.True(TimeManager.Self.TimeStoped);
                Assert.True(Cmd.Self.Execute("ResumeTime"));
                Assert.False(TimeManager.Self.TimeStoped);

                Assert.True(Cmd.Self.Execute("SetDate 2 3 4"));
                Assert.Equal(2, TimeManager.Self.DateTime.Year);
                Assert.Equal(3, TimeManager.Self.DateTime.Month);
                Assert.Equal(4, TimeManager.Self.DateTime.Day);
            }
        }

        [Fact]
        public void KillAndReviveFindTheActorByIdAndLeaveAnUnknownIdAlone()
        {
            using (Start())
            {
                ScenarioModule.Self.LoadScenario(Scenes.Main);
                EngineLoop.Tick(0.02f);
                Actor monster = ActorMgr.Self.CreateActor(500, 3000001, Scenes.Main, false);
                EngineLoop.Tick(0.02f);

                Assert.True(Cmd.Self.Execute("KillActor 501"));
                Assert.True(Cmd.Self.Execute("KillActor 500"));
                EngineLoop.Tick(0.02f);
                Assert.False(monster.alive);
                Assert.True(Module<Player>.Self.actor.alive);

                Assert.True(Cmd.Self.Execute("ReviveActor 500"));
                Assert.True(monster.alive);
            }
        }

        [Fact]
        public void TheFavorDebuggerIsAddedOnceToTheRootAndTakenAway()
        {
            using (Start())
            {
                Assert.True(Cmd.Self.Execute("ShowFavorDebuger"));
                Assert.True(Cmd.Self.Execute("ShowFavorDebuger"));
                Assert.Single(TransRoot.self.GetComponents<FavorManagerDebuger>());
                Assert.True(Cmd.Self.Execute("HideFavorDebuger"));
                EngineLoop.Tick(0.02f);
                Assert.Empty(TransRoot.self.GetComponents<FavorManagerDebuger>());
                Assert.True(Cmd.Self.Execute("HideFavorDebuger"));
            }
        }

        [Fact]
        public void DrawLineSetsItsBoardAtThePlayerWithItsInputAndLeavingTakesThemBack()
        {
            using (Start())
            {
                SolutionType before = Module<InputSolutionModule>.Self.Current;
                Assert.True(Cmd.Self.Execute("DrawLine"));
                DrawLineGame game = Assert.IsType<DrawLineGame>(Module<MiniGameMgr>.Self.CurGame);
                Assert.Equal(SolutionType.DrawLineGame, Module<InputSolutionModule>.Self.Current);
                Assert.Same(Module<MiniGameMgr>.Self.MiniGamesRoot, game.Board.transform.parent);
                Assert.Equal(Module<Player>.Self.actor.transform.position, game.Board.transform.position);

                Module<MiniGameMgr>.Self.Exit();
                Assert.Null(Module<MiniGameMgr>.Self.CurGame);
                Assert.Equal(before, Module<InputSolutionModule>.Self.Current);
                Assert.Null(game.Board);
            }
        }

        [Fact]
        public void FeatureTextsShowAnAmountAsWrittenAndARatioAsAPercent()
        {
            using (Start())
            {
                List<string> logged = new List<string>();
                Application.LogCallback log = (text, stack, type) => logged.Add(text);
                Application.logMessageReceived += log;
                try
                {
                    Assert.True(Cmd.Self.Execute("TestFeatureDesc"));
                }
                finally
                {
                    Application.logMessageReceived -= log;
                }
                Assert.Equal(new[] { "攻击力 + 52", "攻击力 + 50%", "暴击率 + 50%", "暴击率 + 50%" }, logged);
            }
        }

        [Fact]
        public void MailTreeStyleAndFishingCheatCommandsReachTheirModules()
        {
            using (Start())
            {
                Assert.True(Cmd.Self.Execute("AddMailByID 1"));
                Assert.Single(Module<MailManager>.Self.MailList);

                Assert.True(Cmd.Self.Execute("TreeSwitchPrototype"));
                Assert.Equal("MBad_Spring", Module<TreesManager>.Self.GetPrototypeName());
                Assert.True(Cmd.Self.Execute("TreeSwitchRestore"));
                Assert.Equal("Spring", Module<TreesManager>.Self.GetPrototypeName());

                Assert.True(Cmd.Self.Execute("CheatFishing 1"));
                Assert.True(Module<MiniGameMgr>.Self.cheatFlag);
                Assert.True(Cmd.Self.Execute("CheatFishing 2"));
                Assert.False(Module<MiniGameMgr>.Self.cheatFlag);
            }
        }

        [Fact]
        public void BreakableGroupsComeBackFromTheSaveThroughTheirJson()
        {
            using (Start())
            {
                DynamicItemMgr items = Module<DynamicItemMgr>.Self;
                int group = items.GetNewGroupId();
                items.AddGroup(group, new Vector3(1f, 2f, 3f), new Vector3(0f, 90f, 0f), "DefaultConfig", 2);
                items.ChangeItemHp(group, 1, 40f);
                items.ChangeItemHp(group, 2, 0f);
                Singleton<Archive>.Instance.SaveCurPlayer();

                items.RemoveGroup(group);
                Assert.Null(items.GetGroupPosAndRot(group));
                Assert.True(Singleton<Archive>.Instance.LoadCurPlayer());

                DynamicItemConfig config = items.GetGroupPosAndRot(group);
                Assert.Equal(new Vector3(1f, 2f, 3f), config.pos);
                Assert.Equal(new Vector3(0f, 90f, 0f), config.rot);
                Assert.Equal("DefaultConfig", config.config);
                Assert.Equal(2, config.dropType);
                Assert.Equal(40f, items.GetItemHp(group, 1));
                Assert.Equal(0f, items.GetItemHp(group, 2));
                Assert.Equal(-999f, items.GetItemHp(group, 3));
                Assert.NotEqual(group, items.GetNewGroupId());
            }
        }
    }
}
