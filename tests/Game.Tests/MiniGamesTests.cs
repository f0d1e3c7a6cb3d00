/*
 * Tests for the day's festival, the slot machine, Gobang, rock-paper-scissors, and the data behind
 * slot rewards, dates and learned blueprints. Clock tests jump whole hours in year 1 with SetTime.
 * UI tests press keys or invoke buttons found under the UI root, then tick the engine loop.
 * Mini-game tests watch the message manager for what is shown and popped. Data tests call the
 * static tables directly and compare exact values and orders.
 */
using System.Collections.Generic;
using Cyrivan;
using Cyrivan.EG;
using Cyrivan.Festival;
using Cyrivan.ItemSystem;
using Cyrivan.MessageSystem;
using Cyrivan.MiniGameNs;
using Cyrivan.ModuleNs;
using Cyrivan.NminiGamesNs;
using Cyrivan.NotebookSystem;
using Cyrivan.ArchiveNs;
using System.IO;
using Fenbemex;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MiniGamesTests
    {
        static void SetTime(int month, int day, int hour)
        {
            // Always year 1 and on the hour, jumping with true as the second argument.
            Module<TimeManager>.Self.SetDateTime(new GameDateTime(1, month, day, hour, 0, 0), true, TimeManager.JumpingType.Test);
        }

        // The festival of the day (dates end it early, it cancels dates in its activity hours).
        [Fact]
        public void TheFestivalRunsItsDaysAndItsActivityBeginsAtItsHour()
        {
            using (new StartedGame())
            {
                FestivalMgr festivals = Module<FestivalMgr>.Self;
                List<int> entered = new List<int>();
                // Records each activity id the manager enters, to prove it is entered only once.
                festivals.OnActivityEnter += entered.Add;

                SetTime(4, 14, 12);
                // Day 14 has no festival, which reads as FestivalEnum.Max.
                Assert.Equal(FestivalEnum.Max, festivals.festival);
                Assert.False(festivals.HasActivity());

                SetTime(4, 15, 8);
                // At 8 on the festival's day the festival is set, but its activity has not begun.
                Assert.Equal(FestivalEnum.WinterSolstics, festivals.festival);
                Assert.False(festivals.HasActivity());
                Assert.Empty(entered);

                SetTime(4, 15, 10);
                // By 10 the activity, id 4, has begun and been entered once.
                Assert.Equal(4, festivals.activity);
                Assert.Equal(new[] { 4 }, entered);

                // Past midnight the activity goes on until 2 o'clock, still the festival's day.
                SetTime(4, 16, 1);
                Assert.True(festivals.HasActivity());
                Assert.Equal(FestivalEnum.WinterSolstics, festivals.festival);
                SetTime(4, 16, 2);
                Assert.False(festivals.HasActivity());
                // Ending at 2 raises no second enter; the list still holds only 4.
                Assert.Equal(new[] { 4 }, entered);
                SetTime(4, 16, 12);
                // By noon of the next day the festival is over.
                Assert.Equal(FestivalEnum.Max, festivals.festival);
            }
        }
    
        static UnityEngine.UI.Button SlotButton(string name)
        {
            return Cyrivan.UISystemNs.UIStateComm.Instance.UiRoot.GetComponentInChildren<SlotMachineUI>().transform.Find(name).GetComponent<UnityEngine.UI.Button>();
        }

        // A slot machine of the scene, used with the interact key: the stake spins the reels,
        // three presses of Start stop them, and what they show is paid.
        [Fact]
        public void TheSlotMachineOpensOnInteractSpinsAtAStakeAndPaysWhatItsReelsShow()
        {
            using (new StartedGame())
            {
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                Player player = Module<Player>.Self;
                // 100 money is added so the stake can be paid.
                player.bag.ChangeMoney(100, false);
                GameObject machine = UnityEngine.Object.Instantiate(MiscJobsTests.TestPrefab("World/SlotMachine"));
                // Two units in front of the player, so the interact key reaches it.
                machine.transform.position = player.GamePos + player.actor.transform.forward * 2f;
                EngineLoop.Tick(0.02f);
                // F is held for one tick and then released, a single press that opens the
                // machine's screen.
                InControl.InputManager.SetKey(InControl.Key.F, true);
                EngineLoop.Tick(0.02f);
                InControl.InputManager.SetKey(InControl.Key.F, false);
                EngineLoop.Tick(0.02f);

                SlotButton("A").onClick.Invoke();
                // Stake A costs 5: 100 becomes 95.
                Assert.Equal(95, player.bag.Money);
                // Each Start press comes 0.1 s after the last, stopping one reel at a time.
                for (int i = 0; i < 3; i++)
                {
                    EngineLoop.Tick(0.1f);
                    SlotButton("Start").onClick.Invoke();
                }
                // 15 more ticks of 0.1 s, 1.5 s in all, for the reels to settle and pay.
                for (int i = 0; i < 15; i++)
                {
                    EngineLoop.Tick(0.1f);
                }
                // Each reel stops on the symbol after where it ran to: "111" pays 2 at stake A.
                Assert.Equal(2, player.bag.GetItemCount(1500000));
                UnityEngine.Object.Destroy(machine);
            }
        }

        // The console's and the villagers' Gobang through the mini-game manager.
        [Fact]
        public void GobangShowsItsScreenAndLeavingTakesItDown()
        {
            using (new StartedGame())
            {
                List<string> sent = new List<string>();
                // Recorded in order, so the asserts check both which messages arrive and in what
                // sequence.
                MessageManager.Instance.Subscribe("ShowGobangGame", o => sent.Add("show"));
                MessageManager.Instance.Subscribe("PopUiState", o => sent.Add("pop"));
                MiniGameMgr games = Module<MiniGameMgr>.Self;

                GobangGame gobang = new GobangGame();
                games.Enter(gobang);
                Assert.Same(gobang, games.CurGame);
                Assert.Equal(new[] { "show" }, sent);

                // A second game leaves the first before it starts.
                games.Enter(new GobangGame());
                Assert.Equal(new[] { "show", "pop", "show" }, sent);
                // Exiting pops the second game's screen, the fourth message, and leaves no current
                // game.
                games.Exit();
                Assert.Null(games.CurGame);
                Assert.Equal(4, sent.Count);

                // The console's game has no board: Esc leaves it.
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                Assert.True(Commonder.Cmd.Self.Execute("Gobang"));
                InControl.InputManager.SetKey(InControl.Key.Escape, true);
                EngineLoop.Tick(0.02f);
                InControl.InputManager.SetKey(InControl.Key.Escape, false);
                EngineLoop.Tick(0.02f);
                Assert.Null(games.CurGame);
                // The UI state is no longer the Gobang one.
                Assert.IsNotType<GobangGameState>(Cyrivan.UISystemNs.UIStateMgr.Instance.currentState);
            }
        }

        [Fact]
        public void AVillagerPlaysRockPaperScissorsOnceADay()
        {
            using (new StartedGame())
            {
                object[] shown = null;
                // Keeps the arguments of the last MiniGameUI message; the first of them is the
                // game type.
                MessageManager.Instance.Subscribe("MiniGameUI", o => shown = o);
                CaiQuanMiniGameModule caiQuan = Module<CaiQuanMiniGameModule>.Self;
                Assert.True(caiQuan.CheckCanDo(4000001));

                Module<MiniGameMgr>.Self.Enter(new CaiQuanMiniGameRunner(4000001));
                Assert.Equal(MiniGameType.CaiQuan, shown[0]);
                Module<MiniGameMgr>.Self.Exit();
                // Once played, the same villager cannot play again that day, while another
                // villager still can.
                Assert.False(caiQuan.CheckCanDo(4000001));
                Assert.True(caiQuan.CheckCanDo(4000002));

                // A day later the first villager can play again.
                Module<TimeManager>.Self.SetDateTime(Module<TimeManager>.Self.DateTime.AddDays(1), true, TimeManager.JumpingType.Test);
                Assert.True(caiQuan.CheckCanDo(4000001));
            }
        }

        // What the slot machine's reels win at each stake.
        [Fact]
        public void TheReelsWinTheFirstMatchingRowAtTheStakeAndAReelNotStoppedWinsNothing()
        {
            using (new StartedGame())
            {
                List<ItemObject> won = MiniGameRewardMgr.GetSlotMachineReward("111", 2);
                Assert.Single(won);
                Assert.Equal(1500000, won[0].ItemDataId);
                // "111" at stake 2 pays a single stack of four.
                Assert.Equal(4, won[0].Number);
                Assert.Equal(10, MiniGameRewardMgr.GetSlotMachineReward("112", 3)[0].Number);
                Assert.Empty(MiniGameRewardMgr.GetSlotMachineReward("123", 3));
                // "?" marks a reel not stopped, so nothing pays even though two reels match.
                Assert.Empty(MiniGameRewardMgr.GetSlotMachineReward("11?", 1));
                // "000" at stake 0 pays nothing.
                Assert.Empty(MiniGameRewardMgr.GetSlotMachineReward("000", 0));
                // IsMatchRewardType checks a pattern against one reward type: type 1 matches "000"
                // but not "111".
                Assert.True(MiniGameRewardMgr.IsMatchRewardType(1, "000"));
                Assert.False(MiniGameRewardMgr.IsMatchRewardType(1, "111"));
                // The overload by type gives type 1 at stake 3 as 50.
                Assert.Equal(50, MiniGameRewardMgr.GetSlotMachineReward(1, 3)[0].Number);
                Assert.Equal("11?", MiniGameRewardMgr.GetMachineData()[1].Index_List);
            }
        }
    
        // Which places and events a villager's date group opens at a favor value.
        [Fact]
        public void DatePlacesOpenByFavorAndTheLoversOnesOnlyForDates()
        {
            using (new StartedGame())
            {
                // Loaded first, so the static queries have their data.
                EGData.LoadData();
                Assert.True(EGData.CanEngagement(1, 0, false));
                Assert.False(EGData.CanEngagement(2, 1000, true));
                Assert.Equal(new[] { 1 }, EGData.GetDateIds(1, 500, false));
                // At favor 100 the dating query gives nothing, while at 300 it gives place 2.
                Assert.Empty(EGData.GetDateIds(1, 100, true));
                Assert.Equal(new[] { 2 }, EGData.GetDateIds(1, 300, true));
                Assert.Equal(new[] { 0, 3 }, EGData.GetEventIds(1, 300, false));
                // With dates, the lovers' events 1 and 14 come after the shared 0 and 3, and
                // Assert.Equal checks that order.
                Assert.Equal(new[] { 0, 3, 1, 14 }, EGData.GetEventIds(1, 300, true));
                Assert.Equal(-0.5f, EGData.GetEventRate(1, 14));
                // Event 2, not listed for group 1, has a rate of 0.
                Assert.Equal(0f, EGData.GetEventRate(1, 2));
                Assert.Equal("Restaurant", EGData.GetDatePlace(2));
                Assert.Equal("Wishing tree", TextMgr.GetStr(EGData.GetDateName(1)));
            }
        }
    
        // The blueprints learned (the research institute offers only those not learned), saved.
        [Fact]
        public void ABlueprintIsLearnedOnceAndKeptInTheSave()
        {
            using (new StartedGame())
            {
                NotebookManager notebook = Module<NotebookManager>.Self;
                Assert.True(notebook.AddLearnedBlueprint(100));
                // Learning the same id a second time returns false, and id 999 is refused as well.
                Assert.False(notebook.AddLearnedBlueprint(100));
                Assert.False(notebook.AddLearnedBlueprint(999));
                Assert.False(notebook.HasLearnedBlueprint(101));

                // The notebook's save and load are reached through the ISerializable interface.
                MemoryStream save = new MemoryStream();
                ((ISerializable)notebook).Serialize(new BinaryWriter(save));
                // Learned after the save, so the load below must drop it.
                Assert.True(notebook.AddLearnedBlueprint(101));
                save.Position = 0;
                ((ISerializable)notebook).Deserialize(new BinaryReader(save));
                Assert.True(notebook.HasLearnedBlueprint(100));
                // Loading replaces the learned set rather than adding to it: 100 comes back and
                // 101 is gone.
                Assert.False(notebook.HasLearnedBlueprint(101));
            }
        }
    }
}
