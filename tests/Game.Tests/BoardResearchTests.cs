using System;
using System.Collections.Generic;
using System.IO;
using Cyrivan;
using Cyrivan.Missions;
using Cyrivan.MessageSystem;
using Cyrivan.ScenarioNs;
using Fenbemex;
using RensaTia;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    // The mission board in town and the research institute, from a new game.
    public class BoardResearchTests
    {
        static void EnterMain()
        {
            ScenarioModule.Self.LoadScenario(Scenes.Main);
            EngineLoop.Tick(0.02f);
            EngineLoop.Tick(0.02f);
        }

        // The player sleeps (forced at three) and wakes the next morning.
        static void SleepTillMorning()
        {
            GameDateTime now = TimeManager.Self.DateTime;
            TimeManager.Self.SetDateTime(new GameDateTime(now.Year, now.Month, now.Day + 1, 2, 59, 30), false, TimeManager.JumpingType.Test);
            for (int i = 0; i < 30; i++)
            {
                EngineLoop.Tick(1f);
            }
        }

        // The board as the town scene holds it.
        static SceneItemMissionBoard Board()
        {
            string dataPath = Application.dataPath;
            Application.dataPath = Path.Combine(dataPath, "tests", "Game.Tests");
            GameObject prefab;
            try
            {
                prefab = Resources.Load<GameObject>("Dev/MissionBoard");
            }
            finally
            {
                Application.dataPath = dataPath;
            }
            GameObject board = Object.Instantiate(prefab);
            EngineLoop.Tick(0.02f);
            return board.GetComponent<SceneItemMissionBoard>();
        }

        // J20
        [Fact]
        public void TheBoardPinsTheDaysOrderAndTakingItsPaperStartsTheOrder()
        {
            using (new StartedGame())
            {
                EnterMain();
                SceneItemMissionBoard board = Board();
                List<object[]> pages = new List<object[]>();
                MessageManager.Instance.Subscribe("OpenMissionBoardPage", pages.Add);
                try
                {
                    SleepTillMorning();
                    MissionManager missions = MissionManager.Self;
                    OrderMission order = missions.recentDeliverOrder[0];
                    BoardItemSeat seat = board.GetMissionBoardItem(order.missionIdNo)[0];
                    Assert.Equal("Mission/boardPaper/BoardPaper_commerce", seat.modelPath);
                    Assert.Equal(0, seat.priority);

                    board.GetComponent<PlayerTarget>().DoObjectAction();
                    Assert.Same(board, RensaTia.SceneItemManager.Self.curMissionBoard);
                    Assert.Same(seat.boardItem, board.selectBoardItem);
                    board.OnClick();
                    List<MissionContentBrief> page = (List<MissionContentBrief>)pages[0][0];
                    Assert.Equal(order.missionIdNo, page[0].missionId);
                    ((Action<MissionContentBrief>)pages[0][1])(page[0]);
                    board.Exit();

                    Assert.Same(order, missions.runningOrder[0]);
                    Assert.Empty(board.GetMissionBoardItem(order.missionIdNo));
                }
                finally
                {
                    MessageManager.Instance.Unsubscribe("OpenMissionBoardPage", pages.Add);
                    Object.Destroy(board.gameObject);
                }
            }
        }
    }
}
