using System;
using System.Collections.Generic;
using System.Reflection;
using Cyrivan;
using Cyrivan.ActorNs;
using Cyrivan.EngagementsNs.GameNs;
using Cyrivan.MiniGameNs;
using Cyrivan.ModuleNs;
using Cyrivan.ScenarioNs;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    // The games a villager plays with the player on a date, and the mini-games of the farm.
    public class PlayGamesTests
    {
        const int Emily = 4000001;

        static Actor EnterMain()
        {
            ScenarioModule.Self.LoadScenario(Scenes.Main);
            EngineLoop.Tick(0.02f);
            EngineLoop.Tick(0.02f);
            return ActorMgr.Self.Get(Emily);
        }

        // A field the scene sets in the inspector.
        static void SetField(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }

        // The seesaw of the scene: its board (hidden while the game is up), the camera's pivot and
        // the game it puts up.
        static GameObject Seesaw(out GameObject board)
        {
            GameObject seesaw = new GameObject("Seesaw");
            board = new GameObject("Board");
            board.transform.SetParent(seesaw.transform, false);
            GameObject pivot = new GameObject("CamPivot");
            pivot.transform.SetParent(seesaw.transform, false);
            TeetGameStarterCtr starter = seesaw.AddComponent<TeetGameStarterCtr>();
            SetField(starter, "model", new[] { board });
            SetField(starter, "camPivot", pivot.transform);
            SetField(starter, "prefab", Resources.Load<GameObject>("MiniGame/TeeterGame"));
            return seesaw;
        }

        // J16
        [Fact]
        public void TheSeesawOfADateRidesInTurnsUntilItsJumpsAreDoneAndEndsTheDatesGame()
        {
            using (new StartedGame())
            {
                Actor emily = EnterMain();
                GameObject board;
                GameObject seesaw = Seesaw(out board);
                try
                {
                    EngineLoop.Tick(0.02f);
                    List<int> ended = new List<int>();
                    EngagementGameManager.Self.EndGameAction += ended.Add;
                    EngagementGameManager.Self.StartGame(EngagementGameManager.GameType.TeeterGame, Emily);
                    Assert.False(board.activeSelf);
                    TeeterGameCtr game = seesaw.GetComponentInChildren<TeeterGameCtr>();
                    Transform player = game.transform.Find("PlayerSeat/Rider");
                    Transform villager = game.transform.Find("NpcSeat/Rider");
                    EngineLoop.Tick(0.3f);
                    Assert.True(player.localPosition.y > 0f);
                    Assert.Equal(0f, villager.localPosition.y);
                    for (int i = 0; i < 400 && ended.Count == 0; i++)
                    {
                        EngineLoop.Tick(0.05f);
                    }
                    Assert.Equal(new[] { 0 }, ended);
                    Assert.True(board.activeSelf);
                    Assert.True(game == null);
                    Assert.False(EngagementGameManager.Self.HasGameRunning);
                }
                finally
                {
                    Object.Destroy(seesaw);
                }
            }
        }
    }
}
