using System;
using System.Collections.Generic;
using Cyrivan;
using Cyrivan.ActorNs;
using Cyrivan.ArchiveNs;
using Cyrivan.Conversations;
using Cyrivan.EG;
using Cyrivan.EngagementsNs.GameNs;
using Cyrivan.OrderDishesNs;
using System.Linq;
using Cyrivan.FavorSystemNs;
using Cyrivan.FeatureNs;
using Cyrivan.MessageSystem;
using Cyrivan.Missions;
using Cyrivan.ModuleNs;
using Cyrivan.NpcInstanceNs;
using Cyrivan.NpcRepositoryNs;
using Cyrivan.ScenarioNs;
using Fenbemex;
using UnityEngine;
using Xunit;
using static Game.Tests.StartedGame;
using InteractType = Cyrivan.NpcRepositoryNs.InteractType;

namespace Game.Tests
{
    // The villagers, talk, favor, missions and orders as the player meets them after a new game.
    public class SocialJobsTests
    {
        const int Emily = 4000001;

        // What the dialogue and gift screens are handed, and the callback a click on them calls.
        class Screens : IDisposable
        {
            public readonly List<string> lines = new List<string>();
            public List<string> menu;
            public Action<int> click;
            public Action<Cyrivan.ItemSystem.ItemObject> give;
            readonly Action<object[]> onDialog;
            readonly Action<object[]> onMenu;
            readonly Action<object[]> onGift;

            public Screens()
            {
                onDialog = a => { lines.Add((string)a[0]); if (a[2] != null) click = (Action<int>)a[2]; };
                onMenu = a => { menu = (List<string>)a[0]; click = (Action<int>)a[2]; };
                // A pick closes the gift screen, then hands the item on (GiveGiftUICtr.Give).
                onGift = a => give = item => { Cyrivan.UISystemNs.UIStateMgr.Instance.PopState(); ((Action<Cyrivan.ItemSystem.ItemObject>)a[0])(item); };
                MessageManager.Instance.Subscribe("ShowDialogChoice", onDialog);
                MessageManager.Instance.Subscribe("ShowCommunicateChoice", onMenu);
                MessageManager.Instance.Subscribe("GiveGiftUI", onGift);
            }

            public void Dispose()
            {
                MessageManager.Instance.Unsubscribe("ShowDialogChoice", onDialog);
                MessageManager.Instance.Unsubscribe("ShowCommunicateChoice", onMenu);
                MessageManager.Instance.Unsubscribe("GiveGiftUI", onGift);
            }
        }

        static Actor EnterMain()
        {
            ScenarioModule.Self.LoadScenario(Scenes.Main);
            EngineLoop.Tick(0.02f);
            EngineLoop.Tick(0.02f);
            return ActorMgr.Self.Get(Emily);
        }

        static int Favor()
        {
            return FavorManager.Self.GetFavorObject(Emily).FavorValue;
        }

        // J13
        [Fact]
        public void ANewGamePutsTheVillagersInTheirPlacesAndWakingSendsThemHome()
        {
            using (new StartedGame())
            {
                Actor emily = EnterMain();
                Assert.Equal(Scenes.Main, emily.SceneName);
                Assert.Equal(new Vector3(6f, 0f, 6f), emily.gamePos);
                Assert.True(NpcInstanceModule.Self.IsNpc(Emily));
                Assert.Equal("Emily", NpcRepository.Self.GetNpcName(Emily));
                Assert.True(NpcRepository.Self.CanDoInteract(emily, InteractType.Talk));
                Assert.True(NpcRepository.Self.CanDoInteract(emily, InteractType.GiveGift));
                Assert.False(NpcRepository.Self.CanDoInteract(emily, InteractType.PK));

                ActorMgr.Self.MoveToScenario(emily, "PlayerHome", Vector3.one);
                SleepTillMorning();
                emily = ActorMgr.Self.Get(Emily);
                Assert.Equal(Scenes.Main, emily.SceneName);
                Assert.Equal(new Vector3(6f, 0f, 6f), emily.gamePos);

                Singleton<Archive>.Instance.SaveCurPlayer();
                Assert.True(Singleton<Archive>.Instance.LoadCurPlayer());
                Assert.True(NpcInstanceModule.Self.IsNpc(Emily));
            }
        }

        [Fact]
        public void ADateWindowIsReadFromTheVillagersRowAndAMultipleInteractionIsRefused()
        {
            using (new StartedGame())
            {
                Actor emily = EnterMain();
                GameTimeSpan begin;
                GameTimeSpan finish;
                NpcRepository.Self.GetTimer(Emily, 1, out begin, out finish);
                Assert.Equal(14, begin.Hours);
                Assert.Equal(16, finish.Hours);
                Assert.Equal(-1, NpcRepository.Self.GetDateGroupID(12345));
                Assert.Throws<NotSupportedException>(() => NpcRepository.Self.CanDoInteract(emily, InteractType.Talk | InteractType.GiveGift));
            }
        }

        // J14
        [Fact]
        public void TalkingToAVillagerGreetsHimThenChatPlaysADaysLineAndLeaveEndsIt()
        {
            using (new StartedGame())
            using (Screens screens = new Screens())
            {
                Actor emily = EnterMain();
                List<ConversationManager.Args.EType> events = new List<ConversationManager.Args.EType>();
                ConversationManager.Self.Eventor += a => events.Add(a.type);

                ConversationManager.Self.Talk2Npc(emily);
                Assert.Equal("Hello there.", screens.lines[0]);
                screens.click(0);
                Assert.Equal(new List<string> { "Chat", "Give a gift", "Leave" }, screens.menu);

                screens.click(0);
                Assert.Contains(screens.lines[1], new[] { "Nice weather today, is it not?", "I think so too." });
                screens.click(0);
                Assert.Equal(3, screens.menu.Count);
                screens.click(2);
                Assert.Equal(ConversationManager.Args.EType.End, events[events.Count - 1]);
                Assert.Equal(ConvDialogType.None, ConversationManager.Self.currentDialogType);
                Assert.False(FavorManager.Self.IsDebut(Emily));
            }
        }

        [Fact]
        public void AOneOffLineIsSavedAndSaidOnTheNextChatAndAQueuedDialoguePlaysOnceIdle()
        {
            using (new StartedGame())
            using (Screens screens = new Screens())
            {
                Actor emily = EnterMain();
                FavorManager.Self.DebutProcess(Emily);
                ConversationManager.Self.AddNpcTalkStack(Emily, "104");
                Singleton<Archive>.Instance.SaveCurPlayer();
                ConversationManager.Self.npcTalkOnceStack.Clear();
                Assert.True(Singleton<Archive>.Instance.LoadCurPlayer());

                ConversationManager.Self.Talk2Npc(emily);
                screens.click(0);
                Assert.Equal("Maybe later.", screens.lines[screens.lines.Count - 1]);
                screens.click(0);
                screens.click(0);
                Assert.NotEqual("Maybe later.", screens.lines[screens.lines.Count - 1]);
                screens.click(0);
                screens.click(2);

                ConversationManager.Self.AddConversationToCache(DialogUnit.GetDialogOneFromUnitStr("101"), emily);
                Assert.Equal(ConvDialogType.None, ConversationManager.Self.currentDialogType);
                EngineLoop.Tick(0.02f);
                Assert.Equal("Hello there.", screens.lines[screens.lines.Count - 1]);
                Assert.Equal(ConvDialogType.Specified, ConversationManager.Self.currentDialogType);
            }
        }

        [Fact]
        public void LinesQueuedForLaterAreSaidOneATalkUntilNoneIsLeft()
        {
            using (new StartedGame())
            using (Screens screens = new Screens())
            {
                Actor emily = EnterMain();
                FavorManager.Self.DebutProcess(Emily);
                foreach (string line in new[] { "101", "102", "103" })
                {
                    ConversationManager.Self.AddLaterCachedConversation(DialogUnit.GetDialogOneFromUnitStr(line), emily);
                }
                List<string> said = new List<string>();
                for (int talk = 0; talk < 3; talk++)
                {
                    ConversationManager.Self.Talk2Npc(emily);
                    said.Add(screens.lines[screens.lines.Count - 1]);
                    screens.click(0);
                    EngineLoop.Tick(0.02f);
                    Assert.Equal(ConvDialogType.None, ConversationManager.Self.currentDialogType);
                }
                Assert.Equal(new List<string> { "Hello there.", "Nice weather today, is it not?", "I think so too." }, said);
            }
        }

        // J15
        [Fact]
        public void AGiftSheLikesRaisesFavorUntilTheDailyCapAndHerReplyFollows()
        {
            using (new StartedGame())
            using (Screens screens = new Screens())
            {
                Actor emily = EnterMain();
                Player.Self.bag.AddItem(1500000, 5, true);
                ConversationManager.Self.Talk2Npc(emily);
                Assert.Equal(1, Favor());
                screens.click(0);
                screens.click(1);
                screens.give(Player.Self.bag.GetItemByID(1500000));
                Assert.Equal(6, Favor());
                Assert.Equal(4, Player.Self.bag.GetItemCount(1500000));
                EngineLoop.Tick(0.02f);
                Assert.Equal("I think so too.", screens.lines[screens.lines.Count - 1]);
                screens.click(0);

                // The chat of the same day adds nothing more.
                ConversationManager.Self.Talk2Npc(emily);
                screens.click(0);
                screens.click(0);
                screens.click(1);
                screens.give(Player.Self.bag.GetItemByID(1500000));
                Assert.Equal(11, Favor());
                Assert.False(NpcRepository.Self.IsEnabledInteract(emily, InteractType.GiveGift));
                Assert.False(Player.Self.TodayCanGiveGift(emily));
                // Her reply closes the talk (time stands still while it is open).
                EngineLoop.Tick(0.02f);
                screens.click(0);

                SleepTillMorning();
                Assert.True(Player.Self.TodayCanGiveGift(emily));
            }
        }

        [Fact]
        public void FavorPastABandMovesTheTierWhichGrantsItsFeatureModifiersAndIsSaved()
        {
            using (new StartedGame())
            {
                EnterMain();
                FavorObject emily = FavorManager.Self.GetFavorObject(Emily);
                Assert.Equal(FavorRelationshipId.Stranger, emily.Relationship);
                FavorManager.Self.GainFavorValue(Emily, 160, false);
                Assert.Equal(FavorRelationshipId.Friend, emily.Relationship);
                Assert.Equal(1f, FeatureModule.Self.ModifyFloat(FeatureType.TalkFavor, 10f), 3);

                Singleton<Archive>.Instance.SaveCurPlayer();
                FavorManager.Self.GainFavorValue(Emily, -100, false);
                Assert.Equal(FavorRelationshipId.Companion, emily.Relationship);
                Assert.Equal(0f, FeatureModule.Self.ModifyFloat(FeatureType.TalkFavor, 10f), 3);

                Assert.True(Singleton<Archive>.Instance.LoadCurPlayer());
                Assert.Equal(160, Favor());
                Assert.Equal(FavorRelationshipId.Friend, FavorManager.Self.GetFavorObject(Emily).Relationship);
                Assert.Equal(1f, FeatureModule.Self.ModifyFloat(FeatureType.TalkFavor, 10f), 3);
            }
        }

        [Fact]
        public void ABlacklistedVillagersFavorStays()
        {
            using (new StartedGame())
            {
                EnterMain();
                FavorManager.Self.AddToBlackList(Emily);
                FavorManager.Self.GainFavorValue(Emily, 50, false);
                Assert.Equal(0, Favor());
                FavorManager.Self.RemoveToBlackList(Emily);
                FavorManager.Self.GainFavorValue(Emily, 50, false);
                Assert.Equal(50, Favor());
            }
        }

        // J16
        [Fact]
        public void AGoodFriendIsAskedOutForTheNextDayMeetsThePlayerInHerWindowAndTheWeekKeepsHerAsked()
        {
            using (new StartedGame())
            using (Screens screens = new Screens())
            {
                Actor emily = EnterMain();
                FavorManager.Self.DebutProcess(Emily);
                ConversationManager.Self.Talk2Npc(emily);
                Assert.DoesNotContain("Go out together", screens.menu);
                screens.click(screens.menu.Count - 1);

                FavorManager.Self.GainFavorValue(Emily, 350, false);
                ConversationManager.Self.Talk2Npc(emily);
                Assert.Equal(new List<string> { "Chat", "Give a gift", "Go out together", "Leave" }, screens.menu);
                screens.click(2);
                screens.click(0);
                screens.click(0);
                EGMgr dates = EGMgr.Self;
                Assert.Equal(Emily, dates.GetDateNpcID());
                Assert.False(dates.CanEngagement(Emily));
                Assert.False(dates.IsReserveTime());

                SleepTillMorning();
                TimeManager.Self.SetDateTime(TimeManager.Self.DateTime.AddHours(1.5), false, TimeManager.JumpingType.Test);
                EngineLoop.Tick(0.02f);
                Assert.True(dates.CanEngagementStart(Emily));
                ConversationManager.Self.Talk2Npc(emily);
                Assert.Contains("Set off", screens.menu);
                screens.click(screens.menu.IndexOf("Set off"));
                screens.click(0);
                Assert.True(dates.IsDateStart());

                ConversationManager.Self.Talk2Npc(emily);
                screens.click(screens.menu.IndexOf("Call it off"));
                EngineLoop.Tick(0.02f);
                Assert.Equal(0, dates.GetDateNpcID());
                Assert.False(dates.CanEngagement(Emily));
            }
        }

        [Fact]
        public void TheVillagersAskedOutThisWeekStayAskedInASaveWithNoDateOn()
        {
            byte[] save;
            using (new StartedGame())
            using (Screens screens = new Screens())
            {
                EnterMain();
                FavorManager.Self.GainFavorValue(Emily, 350, false);
                EGMgr.Self.ShowEngagement(Emily, false);
                screens.click(0);
                screens.click(0);
                EGMgr.Self.CancelEngagement(EGStopType.GiveUp);
                EngineLoop.Tick(0.02f);
                Assert.Equal(0, EGMgr.Self.GetDateNpcID());
                Singleton<Archive>.Instance.SaveCurPlayer();
                save = System.IO.File.ReadAllBytes(Archive.CurPlayerPath);
            }
            using (new StartedGame())
            {
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Archive.CurPlayerPath));
                System.IO.File.WriteAllBytes(Archive.CurPlayerPath, save);
                Assert.True(Singleton<Archive>.Instance.LoadCurPlayer());
                Assert.Equal(350, Favor());
                Assert.False(EGMgr.Self.CanEngagement(Emily));
            }
        }

        [Fact]
        public void TheRestaurantGameReadsHerFoodGroupAndNeverOffersADishSheDislikes()
        {
            using (new StartedGame())
            {
                EnterMain();
                Assert.Equal(1, OrderDishedGameDataLoader.GetGameMode(Emily));
                List<OrderDishesDishesData> dishes = OrderDishedGameDataLoader.GetRandomDishes(Emily, 5,
                    OrderDishesDishesData.OrderDishesType.Main, OrderDishesDishesData.OrderDishesType.Dessert);
                Assert.Equal(new[] { 1, 3 }, dishes.ConvertAll(d => d.id).OrderBy(id => id));
            }
        }

        // J20: a script's villager leading the player (its actions StartFollowNpc, EndFollowNpc).
        [Fact]
        public void AVillagerLeadingThePlayerWalksWhileHeIsCloseAndTheTriggersGoWhenItEnds()
        {
            MiraFen.PsScriptMgr scripts = MiraFen.PsScriptMgr.Create(new ScriptsHere(new Dictionary<int, string>
            {
                { 1, "<Script><Trigger><Action><StartFollowNpc npcId='4000001' pos='20,0,6' sceneName='Main' moveMode='0' radius0='2' radius1='4' radius2='8'/></Action></Trigger></Script>" },
                { 2, "<Script><Trigger><Action><EndFollowNpc/></Action></Trigger></Script>" },
            }));
            using (new StartedGame())
            {
                Actor emily = EnterMain();
                Player.Self.actor.gamePos = emily.gamePos + new Vector3(1f, 0f, 0f);
                scripts.AddToLoadList(1);
                scripts.Tick();
                Assert.Equal(3, emily.GetComponentsInChildren<NpcAreaTrigger>().Length);
                Assert.True(emily.IsActionRunning(Cyrivan.ACT.ACType.Move) || emily.HasCommand());
                for (int i = 0; i < 100; i++)
                {
                    EngineLoop.Tick(0.1f);
                }
                Assert.True(emily.gamePos.x > 6.5f);

                scripts.AddToLoadList(2);
                scripts.Tick();
                EngineLoop.Tick(0.02f);
                Assert.Empty(emily.GetComponentsInChildren<NpcAreaTrigger>());
            }
        }

        // J18
        [Fact]
        public void AScriptsMissionRunsFromDeliveryThroughItsGoalToItsRewards()
        {
            using (new StartedGame())
            {
                EnterMain();
                MissionManager missions = MissionManager.Self;
                missions.AddMissionBaseInfo(new MissionBaseInfo { InstanceID = 1, MissionNO = 1, MissionNameId = 102001, ReceiveNpc = Emily });
                missions.DeliverMission(missions.GetmissionBaseInfo(1), 0, "", 0, "");
                Assert.Single(missions.GetActivedMissionByNPC(Emily));

                Assert.True(missions.ShowMissionReceiveDialog(1));
                Assert.Null(missions.GetMissionActived().Find(it => it.InstanceID == 1));
                Assert.Equal(new List<int> { 1 }, missions.TraceList);
                Assert.True(missions.AddMissionTarget(1, 1, (int)MissionTargetType.GetItem, 0, 0, "2000001_2", Emily));
                missions.SetLastTarget(1, 1, true);
                Player.Self.bag.AddItem(2000001, 1, true);
                Assert.False(missions.CheckTargetCanSubmit(1, 1));
                Player.Self.bag.AddItem(2000001, 1, true);
                Assert.True(missions.CheckTargetCanSubmit(1, 1));
                Assert.Single(missions.GetCansubmitTargetMissionByNpc(Emily));

                int money = Player.Self.bag.Money;
                Assert.True(missions.SubmitMission(1));
                Assert.Equal(100, Player.Self.bag.Money - money);
                Assert.Equal(1, Player.Self.bag.GetItemCount(1500000));
                Assert.Equal(5, Favor());
                Assert.Empty(missions.TraceList);

                Singleton<Archive>.Instance.SaveCurPlayer();
                Assert.True(Singleton<Archive>.Instance.LoadCurPlayer());
                Assert.True(MissionManager.Self.HasAccomplishedMission(1));
            }
        }

        [Fact]
        public void AMissionPastItsSubmitDayFailsWithoutRewardsAndOnlyThreeAreTraced()
        {
            using (new StartedGame())
            {
                EnterMain();
                MissionManager missions = MissionManager.Self;
                for (int id = 1; id <= 4; id++)
                {
                    missions.AddMissionBaseInfo(new MissionBaseInfo { InstanceID = id, MissionNO = id, ReceiveNpc = Emily });
                    missions.DeliverMission(missions.GetmissionBaseInfo(id), 0, "", (int)MissionTimeLimitMode.AfterDayBeforeSleep, "1");
                    missions.ShowMissionReceiveDialog(id);
                }
                Assert.Equal(new List<int> { 1, 2, 3 }, missions.TraceList);

                int money = Player.Self.bag.Money;
                SleepTillMorning();
                SleepTillMorning();
                for (int i = 0; i < 10; i++)
                {
                    EngineLoop.Tick(0.02f);
                }
                Assert.Empty(missions.GetMissionRunning());
                Assert.Equal(MissionState.Failed, missions.GetMissionEnd()[0].State);
                Assert.False(missions.HasAccomplishedMission(1));
                Assert.Equal(money, Player.Self.bag.Money);
            }
        }

        // J19
        [Fact]
        public void ADayBeginsWithAnOrderOnTheBoardAndHandingItInPaysAndTakesItsItems()
        {
            using (new StartedGame())
            using (Screens screens = new Screens())
            {
                Actor emily = EnterMain();
                MissionManager missions = MissionManager.Self;
                SleepTillMorning();
                OrderMission order = missions.recentDeliverOrder[0];
                Assert.Equal(Emily, order.npcId);
                Assert.Equal(1500000, order.itemId);
                Assert.InRange(order.itemCount, 1, 3);
                Mission offered = missions.GetMissionActived().Find(it => it.InstanceID == order.missionIdNo);
                Assert.NotNull(offered);

                Assert.True(missions.StartMission(offered.InstanceID, 0));
                Player.Self.bag.AddItem(1500000, 5, true);
                int money = Player.Self.bag.Money;
                FavorManager.Self.DebutProcess(Emily);
                ConversationManager.Self.Talk2Npc(emily);
                Assert.Equal(new List<string> { "Commission", "Chat", "Give a gift", "Leave" }, screens.menu);
                screens.click(0);
                Assert.Equal("Maybe later.", screens.lines[screens.lines.Count - 1]);
                screens.click(0);

                Assert.Equal(5 - order.itemCount, Player.Self.bag.GetItemCount(1500000));
                Assert.Equal(order.rewardGold, Player.Self.bag.Money - money);
                Assert.Equal(order.rewardLikability, Favor());
                Assert.Empty(missions.runningOrder);
                Assert.Same(order, missions.recentSubmitOrder[0]);
            }
        }

        [Fact]
        public void AnOrderNotHandedInByItsDeadlineFailsAndCostsHalfItsFavor()
        {
            using (new StartedGame())
            {
                EnterMain();
                MissionManager missions = MissionManager.Self;
                SleepTillMorning();
                OrderMission order = missions.recentDeliverOrder[0];
                missions.StartMission(order.missionIdNo, 0);
                FavorManager.Self.GainFavorValue(Emily, 10, false);
                for (int day = 0; day <= order.deadline; day++)
                {
                    SleepTillMorning();
                }
                for (int i = 0; i < 10; i++)
                {
                    EngineLoop.Tick(0.02f);
                }
                Assert.Empty(missions.runningOrder);
                Assert.Equal(10 - order.rewardLikability / 2, Favor());
            }
        }
    }
}
