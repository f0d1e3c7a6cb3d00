/*
 * Checks the villagers after a new game: where Emily (4000001) and the professor (4000094) stand,
 * the talk menu, gifts and favor tiers, dates and their games, scripted leading, missions and
 * daily orders. Talk is driven in two ways. The UI helpers find buttons under UIStateComm's
 * transform by path and invoke them, and Screens subscribes to the dialogue and menu messages and
 * keeps the latest click callback, so a test can pick entries by index without the UI. Every
 * action is followed by frames so the loop applies it, and many tests save and load to check that
 * state survives. SleepTillMorning comes in through the static using of StartedGame.
 */
using System;
using System.Collections.Generic;
using Commonder;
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
using Cyrivan.UISystemNs;
using Fenbemex;
using InControl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using static Game.Tests.StartedGame;
using InteractType = Cyrivan.NpcRepositoryNs.InteractType;

namespace Game.Tests
{
    // The villagers, talk, favor, missions and orders as the player meets them after a new game.
    public class SocialJobsTests
    {
        /// <summary>
        /// Emily's actor id, used throughout for actor, favor, mission and date lookups.
        /// </summary>
        const int Emily = 4000001;

        // What the dialogue screens are handed, and the callback a click on them calls.
        class Screens : IDisposable
        {
            /// <summary>
            /// Every dialogue line handed to the screen, in order; tests read the last one to see
            /// what was just said.
            /// </summary>
            public readonly List<string> lines = new List<string>();
            public List<string> menu;
            public Action<int> click;
            /// <summary>
            /// The two handlers are kept in fields so that Dispose unsubscribes the very delegates
            /// that were subscribed.
            /// </summary>
            readonly Action<object[]> onDialog;
            readonly Action<object[]> onMenu;

            public Screens()
            {
                // For a dialogue message, element 0 is the line and element 2 the click callback;
                // when element 2 is null the previous callback stays in place.
                onDialog = a => { lines.Add((string)a[0]); if (a[2] != null) click = (Action<int>)a[2]; };
                // For a menu message, element 0 is the list of labels and element 2 a callback
                // that takes an index into that list.
                onMenu = a => { menu = (List<string>)a[0]; click = (Action<int>)a[2]; };
                MessageManager.Instance.Subscribe("ShowDialogChoice", onDialog);
                MessageManager.Instance.Subscribe("ShowCommunicateChoice", onMenu);
            }

            public void Dispose()
            {
                MessageManager.Instance.Unsubscribe("ShowDialogChoice", onDialog);
                MessageManager.Instance.Unsubscribe("ShowCommunicateChoice", onMenu);
            }
        }

        /// <summary>
        /// Loads Main and runs two frames before Emily is looked up.
        /// </summary>
        static Actor EnterMain()
        {
            ScenarioModule.Self.LoadScenario(Scenes.Main);
            EngineLoop.Tick(0.02f);
            EngineLoop.Tick(0.02f);
            return ActorMgr.Self.Get(Emily);
        }

        static int Favor()
        {
            // Emily's current favor value, read fresh on each call.
            return FavorManager.Self.GetFavorObject(Emily).FavorValue;
        }

        static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                EngineLoop.Tick(0.02f);
            }
        }

        /// <summary>
        /// Holds the key for one frame, releases it, then runs two frames so the press has its
        /// effect.
        /// </summary>
        static void Tap(Key key)
        {
            InputManager.SetKey(key, true);
            Frames(1);
            InputManager.SetKey(key, false);
            Frames(2);
        }

        // The player stands before the villager, facing her, and presses the interact key.
        static Actor Interact(int npcId)
        {
            Actor npc = ActorMgr.Self.Get(npcId);
            Actor player = Player.Self.actor;
            // Moving the player 1.5 units back along his own forward puts the villager 1.5 units
            // straight ahead of him, so he faces her.
            player.gamePos = npc.gamePos - player.Forward * 1.5f;
            // Done with what he was doing (the gift's bow takes a second).
            EngineLoop.Tick(1f);
            // F is the interact key.
            Tap(Key.F);
            return npc;
        }

        // The buttons of the screen now up under the UI root's part at path.
        static List<Button> Buttons(string path)
        {
            // Buttons are searched under the named child of UIStateComm's transform, including
            // nested ones.
            return UIStateComm.Instance.transform.Find(path).GetComponentsInChildren<Button>().ToList();
        }

        static string Label(Button button)
        {
            // A button's label is the TextMeshProUGUI on the button's own object.
            return button.GetComponent<TextMeshProUGUI>().text;
        }

        static void Click(string path, string label)
        {
            // Clicks the first button with that exact label; if none matches, Find returns null
            // and the Invoke throws.
            Buttons(path).Find(b => Label(b) == label).onClick.Invoke();
            Frames(2);
        }

        static string Line()
        {
            // The text of the dialogue screen's current line.
            return UIStateComm.Instance.transform.Find("DialogChoice/Content").GetComponent<TextMeshProUGUI>().text;
        }

        static void Next()
        {
            // Presses the dialogue's Next button and gives it two frames.
            UIStateComm.Instance.transform.Find("DialogChoice/Next").GetComponent<Button>().onClick.Invoke();
            Frames(2);
        }

        [Fact]
        public void ANewGamePutsTheVillagersInTheirPlacesAndWakingSendsThemHome()
        {
            using (new StartedGame())
            {
                // On entering Main, Emily stands at (6, 0, 6) and can be talked to and given
                // gifts, but not played at gobang.
                Actor emily = EnterMain();
                Assert.Equal(Scenes.Main, emily.SceneName);
                Assert.Equal(new Vector3(6f, 0f, 6f), emily.gamePos);
                Assert.True(NpcInstanceModule.Self.IsNpc(Emily));
                Assert.Equal("Emily", NpcRepository.Self.GetNpcName(Emily));
                Assert.True(NpcRepository.Self.CanDoInteract(emily, InteractType.Talk));
                Assert.True(NpcRepository.Self.CanDoInteract(emily, InteractType.GiveGift));
                Assert.False(NpcRepository.Self.CanDoInteract(emily, InteractType.Gobang));

                // Sleeping through to morning sends her from PlayerHome back to her place in Main.
                ActorMgr.Self.MoveToScenario(emily, "PlayerHome", Vector3.one);
                SleepTillMorning();
                // She is fetched again after the night rather than read through the old reference.
                emily = ActorMgr.Self.Get(Emily);
                Assert.Equal(Scenes.Main, emily.SceneName);
                Assert.Equal(new Vector3(6f, 0f, 6f), emily.gamePos);

                // A save and load still lists her as an NPC.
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
                // Date group 1 in Emily's row gives a window from 14 to 16 hours.
                NpcRepository.Self.GetTimer(Emily, 1, out begin, out finish);
                Assert.Equal(14, begin.Hours);
                Assert.Equal(16, finish.Hours);
                // An id with no date group gives -1.
                Assert.Equal(-1, NpcRepository.Self.GetDateGroupID(12345));
                // Interaction types are checked one at a time; combining two flags throws
                // NotSupportedException.
                Assert.Throws<NotSupportedException>(() => NpcRepository.Self.CanDoInteract(emily, InteractType.Talk | InteractType.GiveGift));
            }
        }

        [Fact]
        public void TheInteractBesideAVillagerOpensTheTalkMenuWhoseChoicesWorkAndEscLeaves()
        {
            using (new StartedGame())
            {
                Frames(2);
                Interact(Emily);
                // The greeting comes before the menu, and Next brings the menu up.
                Assert.Equal("Hello there.", Line());
                Next();
                List<Button> menu = Buttons("Communicate");
                // The menu buttons come in this order; the indexes used below depend on it.
                Assert.Equal(new[] { "Chat", "Give a gift", "Spar", "Leave" }, menu.Select(Label));

                menu[0].onClick.Invoke();
                Frames(2);
                // Chat gives one of two lines.
                Assert.Contains(Line(), new[] { "Nice weather today, is it not?", "I think so too." });
                // A click left over from the menu that closed does nothing.
                menu[3].onClick.Invoke();
                // The stale Leave click did not close the dialogue.
                Assert.Equal(UIStateMgr.StateType.DialogChoice, UIStateMgr.Instance.currentState.type);
                Next();
                // After the chat line, Next brings back the full four-entry menu, and the talk is
                // still open.
                Assert.Equal(4, Buttons("Communicate").Count);
                Assert.True(ConversationManager.Self.InTalking(Emily));

                Tap(Key.Escape);
                // Esc ends the talk: play resumes, there is no dialogue type and the menu buttons
                // are gone.
                Assert.Equal(UIStateMgr.StateType.Play, UIStateMgr.Instance.currentState.type);
                Assert.Equal(ConvDialogType.None, ConversationManager.Self.currentDialogType);
                Assert.Empty(Buttons("Communicate"));
                // A second interaction opens the menu again.
                Interact(Emily);
                Assert.Equal(4, Buttons("Communicate").Count);
            }
        }

        [Fact]
        public void TheProfessorOutOfHisInstituteChatsWithHisEverydayLine()
        {
            using (new StartedGame())
            {
                Frames(2);
                // The professor is moved into Main at (10, 0, 6), four units along from Emily's
                // place.
                ActorMgr.Self.MoveToScenario(ActorMgr.Self.Get(4000094), Scenes.Main, new Vector3(10f, 0f, 6f));
                Interact(4000094);
                // The mission the story gives him puts his talk menu up.
                Click("Communicate", "Chat");
                // Away from his institute he says his everyday line.
                Assert.Equal("Science waits for no one.", Line());
                Next();
                // Leave ends the talk and returns to play.
                Click("Communicate", "Leave");
                Assert.Equal(UIStateMgr.StateType.Play, UIStateMgr.Instance.currentState.type);
            }
        }
        [Fact]
        public void AOneOffLineIsSavedAndSaidOnTheNextChatAndAQueuedDialoguePlaysOnceIdle()
        {
            using (new StartedGame())
            using (Screens screens = new Screens())
            {
                Actor emily = EnterMain();
                // DebutProcess is called before each talk these message-driven tests start.
                FavorManager.Self.DebutProcess(Emily);
                // Dialogue 104 is queued as a one-off line and saved; clearing the queue in memory
                // means only the load can bring it back.
                ConversationManager.Self.AddNpcTalkStack(Emily, "104");
                Singleton<Archive>.Instance.SaveCurPlayer();
                ConversationManager.Self.npcTalkOnceStack.Clear();
                Assert.True(Singleton<Archive>.Instance.LoadCurPlayer());

                ConversationManager.Self.Talk2Npc(emily);
                // The first click brings out the one-off line.
                screens.click(0);
                Assert.Equal("Maybe later.", screens.lines[screens.lines.Count - 1]);
                screens.click(0);
                screens.click(0);
                // Two clicks later, a second chat gives a different line, so the one-off line was
                // said only once.
                Assert.NotEqual("Maybe later.", screens.lines[screens.lines.Count - 1]);
                screens.click(0);
                // Index 3 is Leave in the four-entry menu, which ends the talk.
                screens.click(3);

                // Dialogue 101 is added to the cache while the talk is idle; it does not play
                // until the next frame.
                ConversationManager.Self.AddConversationToCache(DialogUnit.GetDialogOneFromUnitStr("101"), emily);
                Assert.Equal(ConvDialogType.None, ConversationManager.Self.currentDialogType);
                EngineLoop.Tick(0.02f);
                Assert.Equal("Hello there.", screens.lines[screens.lines.Count - 1]);
                // After that frame the cached dialogue is playing as a Specified dialogue.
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
                // Three lines are queued for later, each to be said on a talk of its own.
                foreach (string line in new[] { "101", "102", "103" })
                {
                    ConversationManager.Self.AddLaterCachedConversation(DialogUnit.GetDialogOneFromUnitStr(line), emily);
                }
                List<string> said = new List<string>();
                for (int talk = 0; talk < 3; talk++)
                {
                    ConversationManager.Self.Talk2Npc(emily);
                    // Each talk says the next queued line; one click and a frame end it, leaving
                    // no dialogue open.
                    said.Add(screens.lines[screens.lines.Count - 1]);
                    screens.click(0);
                    EngineLoop.Tick(0.02f);
                    Assert.Equal(ConvDialogType.None, ConversationManager.Self.currentDialogType);
                }
                // The lines come out in the order they were queued.
                Assert.Equal(new List<string> { "Hello there.", "Nice weather today, is it not?", "I think so too." }, said);
            }
        }

        [Fact]
        public void AVillagersTalkFaceOpensHerMouthWhileSheSpeaksAndClosesIt()
        {
            using (new StartedGame())
            using (Screens screens = new Screens())
            {
                Actor emily = EnterMain();
                SkinnedMeshRenderer face = emily.GetComponentInChildren<SkinnedMeshRenderer>();
                // The mouth blend shape is looked up by name on the face mesh.
                int mouth = face.sharedMesh.GetBlendShapeIndex("Mouth_Open");
                ConversationManager.Self.Talk2Npc(emily);
                EngineLoop.Tick(0.02f);
                // One frame after the talk starts, the mouth is open.
                Assert.True(face.GetBlendShapeWeight(mouth) > 0f);
                for (int i = 0; i < 30; i++)
                {
                    EngineLoop.Tick(0.1f);
                }
                // After thirty frames of 0.1 s, three seconds, the mouth has closed to a weight of
                // zero.
                Assert.Equal(0f, face.GetBlendShapeWeight(mouth));
            }
        }

        [Fact]
        public void AGiftPickedOnTheGiftScreenRaisesHerFavorOnceAndTheDaysCapHolds()
        {
            using (new StartedGame())
            {
                Frames(2);
                // Five of item 1500000 and one of item 2000001; the gift screen below shows a
                // single button.
                Player.Self.bag.AddItem(1500000, 5, true);
                Player.Self.bag.AddItem(2000001, 1, true);
                Interact(Emily);
                Next();
                for (int gift = 1; gift <= 2; gift++)
                {
                    Click("Communicate", "Give a gift");
                    List<Button> gifts = Buttons("UI");
                    Assert.Single(gifts);
                    gifts[0].onClick.Invoke();
                    Frames(2);
                    // Favor goes to 6 after the first gift and 11 after the second, five per gift
                    // on top of one.
                    Assert.Equal(1 + 5 * gift, Favor());
                    // Each gift takes one 1500000 from the bag.
                    Assert.Equal(5 - gift, Player.Self.bag.GetItemCount(1500000));
                    Assert.Equal("I think so too.", Line());
                    Next();
                    // Interacting again reopens the menu for the next gift.
                    Interact(Emily);
                }
                Button giveGift = Buttons("Communicate").Find(b => Label(b) == "Give a gift");
                // After two gifts the button is disabled, and invoking it anyway leaves the menu
                // up and favor at 11: the day's cap holds.
                Assert.False(giveGift.interactable);
                giveGift.onClick.Invoke();
                Frames(2);
                Assert.Equal(UIStateMgr.StateType.CommunicateUI, UIStateMgr.Instance.currentState.type);
                Assert.Equal(11, Favor());
                Tap(Key.Escape);

                SleepTillMorning();
                // The next morning gifts can be given again.
                Assert.True(Player.Self.TodayCanGiveGift(ActorMgr.Self.Get(Emily)));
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
                // Favor of 160 moves her to Friend, whose feature turns a talk favor of 10 into 1,
                // checked to three decimals.
                FavorManager.Self.GainFavorValue(Emily, 160, false);
                Assert.Equal(FavorRelationshipId.Friend, emily.Relationship);
                Assert.Equal(1f, FeatureModule.Self.ModifyFloat(FeatureType.TalkFavor, 10f), 3);

                // The save is made at 160 favor; the change that follows is not saved.
                Singleton<Archive>.Instance.SaveCurPlayer();
                // Dropping to 60 moves her to Companion, and the talk favor modifier gives 0.
                FavorManager.Self.GainFavorValue(Emily, -100, false);
                Assert.Equal(FavorRelationshipId.Companion, emily.Relationship);
                Assert.Equal(0f, FeatureModule.Self.ModifyFloat(FeatureType.TalkFavor, 10f), 3);

                // The load brings back 160, Friend and the Friend modifier together.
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
                // While she is blacklisted the gain is ignored.
                FavorManager.Self.GainFavorValue(Emily, 50, false);
                Assert.Equal(0, Favor());
                FavorManager.Self.RemoveToBlackList(Emily);
                // Once she is off the list the same gain counts, taking her from 0 to 50.
                FavorManager.Self.GainFavorValue(Emily, 50, false);
                Assert.Equal(50, Favor());
            }
        }

        [Fact]
        public void AGoodFriendIsAskedOutForTheNextDayMeetsThePlayerInHerWindowAndTheWeekKeepsHerAsked()
        {
            using (new StartedGame())
            using (Screens screens = new Screens())
            {
                Actor emily = EnterMain();
                FavorManager.Self.DebutProcess(Emily);
                ConversationManager.Self.Talk2Npc(emily);
                // At her starting favor, Go out together is not offered; the last entry is Leave.
                Assert.DoesNotContain("Go out together", screens.menu);
                screens.click(screens.menu.Count - 1);

                // With 350 more favor, Go out together appears just before Leave.
                FavorManager.Self.GainFavorValue(Emily, 350, false);
                ConversationManager.Self.Talk2Npc(emily);
                Assert.Equal(new List<string> { "Chat", "Give a gift", "Spar", "Go out together", "Leave" }, screens.menu);
                // Index 3 picks Go out together, and two more clicks go through her answer.
                screens.click(3);
                screens.click(0);
                screens.click(0);
                EGMgr dates = EGMgr.Self;
                // She is now the date's villager, cannot be asked again, and it is not yet the
                // reserved time.
                Assert.Equal(Emily, dates.GetDateNpcID());
                Assert.False(dates.CanEngagement(Emily));
                Assert.False(dates.IsReserveTime());

                SleepTillMorning();
                // Next morning, an hour and a half later, falls in her window, so the date can
                // start.
                TimeManager.Self.SetDateTime(TimeManager.Self.DateTime.AddHours(1.5), false, TimeManager.JumpingType.Test);
                EngineLoop.Tick(0.02f);
                Assert.True(dates.CanEngagementStart(Emily));
                ConversationManager.Self.Talk2Npc(emily);
                Assert.Contains("Set off", screens.menu);
                screens.click(screens.menu.IndexOf("Set off"));
                // Set off and one more click start the date.
                screens.click(0);
                Assert.True(dates.IsDateStart());

                ConversationManager.Self.Talk2Npc(emily);
                screens.click(screens.menu.IndexOf("Call it off"));
                EngineLoop.Tick(0.02f);
                // Calling it off clears the date, but she still cannot be asked again this week.
                Assert.Equal(0, dates.GetDateNpcID());
                Assert.False(dates.CanEngagement(Emily));
            }
        }

        // A date's spot in town (EGTrigger), before the player, who has the villager behind him.
        static EGTrigger Spot(EGType type)
        {
            Actor player = Player.Self.actor;
            // The player stands one unit in front of Emily along his forward, so she is behind
            // him.
            player.gamePos = ActorMgr.Self.Get(Emily).gamePos + player.Forward;
            GameObject spot = new GameObject(type.ToString());
            // The spot is 1.5 units further ahead, inside its trigger distance of 5.
            spot.transform.position = player.gamePos + player.Forward * 1.5f;
            EGTrigger trigger = spot.AddComponent<EGTrigger>();
            trigger.type = type;
            trigger.sceneName = Scenes.Main;
            // The trigger's interact target is what the F key reaches when the player is near.
            trigger.interact = spot.AddComponent<PlayerTarget>();
            trigger.distance = 5f;
            return trigger;
        }

        // Emily, asked out through the talk menu, sets off with the player in her window the next
        // day.
        static EGMgr SetOffWithEmily()
        {
            Frames(2);
            // Favor of 350 unlocks Go out together.
            FavorManager.Self.GainFavorValue(Emily, 350, false);
            Interact(Emily);
            Next();
            Click("Communicate", "Go out together");
            // The wishing tree is the chosen place, and the first dialogue button then confirms.
            Click("DialogChoice", "Wishing tree");
            Buttons("DialogChoice")[0].onClick.Invoke();
            SleepTillMorning();
            // Next morning, an hour and a half later, is inside her window; Main is entered again
            // before she is spoken to.
            TimeManager.Self.SetDateTime(TimeManager.Self.DateTime.AddHours(1.5), false, TimeManager.JumpingType.Test);
            EnterMain();
            Interact(Emily);
            Click("Communicate", "Set off");
            Next();
            Assert.True(EGMgr.Self.IsDateStart());
            return EGMgr.Self;
        }

        [Fact]
        public void AnOutingToTheRestaurantPlaysItsGameWhichCanBeLeftAndTheDayEndsTheDateEvenInAnEvent()
        {
            using (new StartedGame())
            {
                EGMgr dates = SetOffWithEmily();

                EGTrigger restaurant = Spot(EGType.Eating_Restaurant);
                Frames(1);
                // F at the restaurant spot starts its engagement game.
                Tap(Key.F);
                Assert.Equal(UIStateMgr.StateType.EngagementGame, UIStateMgr.Instance.currentState.type);
                OrderDishesGameResult order = (OrderDishesGameResult)EngagementGameManager.Self.CurRunningGame.Result;
                Assert.NotEmpty(order.orderedDishes);
                // The order is never empty and never holds dish 2.
                Assert.DoesNotContain(order.orderedDishes, d => d.id == 2);
                // Esc leaves the game back to play, with no game running and no date event; her
                // mood reads 20.
                Tap(Key.Escape);
                Assert.Equal(UIStateMgr.StateType.Play, UIStateMgr.Instance.currentState.type);
                Assert.False(EngagementGameManager.Self.HasGameRunning);
                Assert.False(dates.IsDateEvent());
                Assert.Equal(20, dates.GetMood());
                // The restaurant spot is removed so its trigger does not answer the next F.
                Object.Destroy(restaurant.gameObject);

                // The chat at the wishing tree has no game: it goes on until the date's day ends.
                Spot(EGType.Chat_WishingTree);
                Frames(1);
                Tap(Key.F);
                // Here the event stays open, as this spot has no game.
                Assert.True(dates.IsDateEvent());
                // Time is set an hour past the date's stop time; after two frames, Next dismisses
                // the line and the date is over.
                TimeManager.Self.SetDateTime(dates.GetStopTimer().AddHours(1), false, TimeManager.JumpingType.Test);
                Frames(2);
                Next();
                Assert.Equal(0, dates.GetDateNpcID());
            }
        }

        [Fact]
        public void APartnerWhoSeesThePlayerOutWithAnotherStopsTheOutingAndIsJealousTillMorning()
        {
            using (new StartedGame())
            {
                EGMgr dates = SetOffWithEmily();
                // A debug command sets the professor's relation to 10, making him a partner.
                Assert.True(Cmd.Self.Execute("SetNpcRelation 4000094 10"));
                Actor professor = ActorMgr.Self.Get(4000094);
                // Twenty units away he does not end the date.
                ActorMgr.Self.MoveToScenario(professor, Scenes.Main, Player.Self.actor.gamePos + new Vector3(20f, 0f, 0f));
                Frames(2);
                Assert.True(dates.IsDateStart());

                // At five units he sees the player, and the date ends once his line is dismissed.
                professor.gamePos = Player.Self.actor.gamePos + new Vector3(5f, 0f, 0f);
                Frames(2);
                Next();
                Assert.Equal(0, dates.GetDateNpcID());
                Interact(4000094);
                Click("Communicate", "Chat");
                // Chatting with him gives his jealous line.
                Assert.Equal("So you were out with someone else.", Line());
                Next();
                // Gifts to him are disabled until the next morning.
                Assert.False(NpcRepository.Self.IsEnabledInteract(professor, InteractType.GiveGift));

                SleepTillMorning();
                Assert.True(NpcRepository.Self.IsEnabledInteract(professor, InteractType.GiveGift));
            }
        }

        [Fact]
        public void APartnerStopsTheOutingWhileTheDatedVillagerIsNotLoadedAndHerJealousLineIsStillSaid()
        {
            using (new StartedGame())
            {
                EGMgr dates = SetOffWithEmily();
                // Emily is not loaded when the professor sees the player.
                ActorMgr.Self.Destroy(ActorMgr.Self.Get(Emily));
                Assert.True(Cmd.Self.Execute("SetNpcRelation 4000094 10"));
                Actor professor = ActorMgr.Self.Get(4000094);
                // The professor is put five units from the player straight away.
                ActorMgr.Self.MoveToScenario(professor, Scenes.Main, Player.Self.actor.gamePos + new Vector3(5f, 0f, 0f));
                Frames(2);
                // Although Emily is not loaded, the jealous line is still said, and the date ends.
                Assert.Equal("Who was that?", Line());
                Next();
                Assert.Equal(0, dates.GetDateNpcID());
            }
        }

        // With favor enough, the player asks Emily out, she agrees, and the date is given up.
        static void AskEmilyOutAndGiveUp(Screens screens)
        {
            EnterMain();
            FavorManager.Self.GainFavorValue(Emily, 350, false);
            // The date is asked for directly; two clicks go through her agreeing, and the date is
            // then given up.
            EGMgr.Self.ShowEngagement(Emily, false);
            screens.click(0);
            screens.click(0);
            EGMgr.Self.CancelEngagement(EGStopType.GiveUp);
            EngineLoop.Tick(0.02f);
        }

        [Fact]
        public void TheVillagersAskedOutThisWeekStayAskedInASaveWithNoDateOn()
        {
            // The save's bytes are carried from the first game to the second.
            byte[] save;
            using (new StartedGame())
            using (Screens screens = new Screens())
            {
                AskEmilyOutAndGiveUp(screens);
                Assert.Equal(0, EGMgr.Self.GetDateNpcID());
                Singleton<Archive>.Instance.SaveCurPlayer();
                save = System.IO.File.ReadAllBytes(Archive.CurPlayerPath);
            }
            using (new StartedGame())
            {
                // CreateDirectory does nothing if the folder already exists; the copied save is
                // written where the load looks for it.
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Archive.CurPlayerPath));
                System.IO.File.WriteAllBytes(Archive.CurPlayerPath, save);
                Assert.True(Singleton<Archive>.Instance.LoadCurPlayer());
                Assert.Equal(350, Favor());
                // After the load, the week still keeps her asked, though no date is on.
                Assert.False(EGMgr.Self.CanEngagement(Emily));
            }
        }

        [Fact]
        public void AVillagerAskedOutInAGameLeftForTheTitleCanBeAskedOutInTheNewGameBegunThere()
        {
            using (new StartedGame())
            using (Screens screens = new Screens())
            {
                AskEmilyOutAndGiveUp(screens);
                Assert.False(EGMgr.Self.CanEngagement(Emily));
                // Leaving for the title screen and starting a new game there, each with two frames
                // to settle.
                Ccc.GameMgr.Self.ExitGaming();
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                UIStateComm.Instance.uiRoot.transform.Find("StartUI/NewGame").GetComponent<Button>().onClick.Invoke();
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                FavorManager.Self.GainFavorValue(Emily, 350, false);
                Assert.Equal(350, Favor());
                // In the new game the same favor makes her askable again.
                Assert.True(EGMgr.Self.CanEngagement(Emily));
            }
        }

        [Fact]
        public void TheRestaurantGameReadsHerFoodGroupAndNeverOffersADishSheDislikes()
        {
            using (new StartedGame())
            {
                EnterMain();
                // Emily's food group gives game mode 1.
                Assert.Equal(1, OrderDishedGameDataLoader.GetGameMode(Emily));
                List<OrderDishesDishesData> dishes = OrderDishedGameDataLoader.GetRandomDishes(Emily, 5,
                    OrderDishesDishesData.OrderDishesType.Main, OrderDishesDishesData.OrderDishesType.Dessert);
                // Asked for five main or dessert dishes, she gets only ids 1 and 3; the ids are
                // sorted because the draw is random.
                Assert.Equal(new[] { 1, 3 }, dishes.ConvertAll(d => d.id).OrderBy(id => id));
            }
        }

        // A script's villager leading the player (its actions StartFollowNpc, EndFollowNpc).
        [Fact]
        public void AVillagerLeadingThePlayerWalksWhileHeIsCloseAndTheTriggersGoWhenItEnds()
        {
            // The scripts are built before the game from sources kept in memory and keyed by id: 1
            // starts the leading with three radii, and 2 ends it.
            MiraFen.PsScriptMgr scripts = MiraFen.PsScriptMgr.Create(new ScriptsHere(new Dictionary<int, string>
            {
                { 1, "<Script><Trigger><Action><StartFollowNpc npcId='4000001' pos='20,0,6' sceneName='Main' moveMode='0' radius0='2' radius1='4' radius2='8'/></Action></Trigger></Script>" },
                { 2, "<Script><Trigger><Action><EndFollowNpc/></Action></Trigger></Script>" },
            }));
            using (new StartedGame())
            {
                Actor emily = EnterMain();
                // The player starts one unit from Emily, inside the smallest radius of 2.
                Player.Self.actor.gamePos = emily.gamePos + new Vector3(1f, 0f, 0f);
                scripts.AddToLoadList(1);
                scripts.Tick();
                // She gets three area triggers, as many as the radii given.
                Assert.Equal(3, emily.GetComponentsInChildren<NpcAreaTrigger>().Length);
                // Right after the script she is either moving or has a command queued.
                Assert.True(emily.IsActionRunning(Cyrivan.ACT.ACType.Move) || emily.HasCommand());
                for (int i = 0; i < 100; i++)
                {
                    EngineLoop.Tick(0.1f);
                }
                // After ten seconds she has walked beyond x 6.5, past her start at 6 towards x 20.
                Assert.True(emily.gamePos.x > 6.5f);

                scripts.AddToLoadList(2);
                scripts.Tick();
                // Script 2 ends the leading, and one frame later her area triggers are gone.
                EngineLoop.Tick(0.02f);
                Assert.Empty(emily.GetComponentsInChildren<NpcAreaTrigger>());
            }
        }

        [Fact]
        public void AVillagerLeadingThePlayerTurnsToHimWithHerBubbleWhileHeStaysTooFar()
        {
            MiraFen.PsScriptMgr scripts = MiraFen.PsScriptMgr.Create(new ScriptsHere(new Dictionary<int, string>
            {
                { 1, "<Script><Trigger><Action><StartFollowNpc npcId='4000001' pos='20,0,6' sceneName='Main' moveMode='0' radius0='2' radius1='4' radius2='8'/></Action></Trigger></Script>" },
            }));
            using (new StartedGame())
            {
                Actor emily = EnterMain();
                Vector3 behind = -emily.transform.forward;
                // Six units behind her is beyond the middle radius of 4 but inside the outer
                // radius of 8.
                Player.Self.actor.gamePos = emily.gamePos + behind * 6f;
                scripts.AddToLoadList(1);
                scripts.Tick();
                for (int i = 0; i < 15; i++)
                {
                    EngineLoop.Tick(0.1f);
                }
                // After 1.5 seconds she faces the player (dot above 0.9), and her bubble has text,
                // inactive objects included.
                Assert.True(Vector3.Dot(emily.transform.forward, behind) > 0.9f);
                Assert.NotEmpty(UIStateComm.Instance.focusUIBubble.GetComponentsInChildren<TextMeshProUGUI>(true));
            }
        }

        [Fact]
        public void AClosedMissionsIconLeavesHerEvenWhileAnotherOfItsNpcsIsAway()
        {
            using (new StartedGame())
            {
                Actor emily = EnterMain();
                MissionManager missions = MissionManager.Self;
                missions.AddMissionBaseInfo(new MissionBaseInfo { InstanceID = 1, MissionNO = 1, MissionNameId = 102001, ReceiveNpc = Emily });
                missions.DeliverMission(missions.GetmissionBaseInfo(1), 0, "", 0, "");
                // Max stands for no icon, so a delivered mission gives Emily one.
                Assert.NotEqual(MissionIconType.Max, emily.GetMissionIcon());
                // A villager who is not in the world also marks the mission.
                missions.AddNpcMissionIcon(1, 4009999, MissionIconType.SideRunning);

                // Closing the mission takes her icon away, even though 4009999 is not in the
                // world.
                Assert.True(missions.CloseMission(1));
                Assert.Equal(MissionIconType.Max, emily.GetMissionIcon());
            }
        }

        [Fact]
        public void AScriptsMissionRunsFromDeliveryThroughItsGoalToItsRewards()
        {
            using (new StartedGame())
            {
                EnterMain();
                MissionManager missions = MissionManager.Self;
                missions.AddMissionBaseInfo(new MissionBaseInfo { InstanceID = 1, MissionNO = 1, MissionNameId = 102001, ReceiveNpc = Emily });
                missions.DeliverMission(missions.GetmissionBaseInfo(1), 0, "", 0, "");
                // Once delivered, the mission is one of Emily's active ones.
                Assert.Single(missions.GetActivedMissionByNPC(Emily));

                Assert.True(missions.ShowMissionReceiveDialog(1));
                // Accepting it removes it from the offered list and traces it.
                Assert.Null(missions.GetMissionActived().Find(it => it.InstanceID == 1));
                Assert.Equal(new List<int> { 1 }, missions.TraceList);
                // The target string pairs item 2000001 with 2; the checks below show one item is
                // not enough and two are.
                Assert.True(missions.AddMissionTarget(1, 1, (int)MissionTargetType.GetItem, 0, 0, "2000001_2", Emily));
                missions.SetLastTarget(1, 1, true);
                Player.Self.bag.AddItem(2000001, 1, true);
                Assert.False(missions.CheckTargetCanSubmit(1, 1));
                Player.Self.bag.AddItem(2000001, 1, true);
                Assert.True(missions.CheckTargetCanSubmit(1, 1));
                Assert.Single(missions.GetCansubmitTargetMissionByNpc(Emily));

                int money = Player.Self.bag.Money;
                Assert.True(missions.SubmitMission(1));
                // Submitting pays 100 money, one 1500000 and 5 favor, and stops tracing the
                // mission.
                Assert.Equal(100, Player.Self.bag.Money - money);
                Assert.Equal(1, Player.Self.bag.GetItemCount(1500000));
                Assert.Equal(5, Favor());
                Assert.Empty(missions.TraceList);

                Singleton<Archive>.Instance.SaveCurPlayer();
                Assert.True(Singleton<Archive>.Instance.LoadCurPlayer());
                // A save and load keeps the mission as accomplished.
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
                    // Each mission is limited by the AfterDayBeforeSleep mode with value 1 and is
                    // accepted as it is made.
                    missions.DeliverMission(missions.GetmissionBaseInfo(id), 0, "", (int)MissionTimeLimitMode.AfterDayBeforeSleep, "1");
                    missions.ShowMissionReceiveDialog(id);
                }
                // Only the first three accepted missions are traced.
                Assert.Equal(new List<int> { 1, 2, 3 }, missions.TraceList);

                int money = Player.Self.bag.Money;
                SleepTillMorning();
                // Two nights pass, and ten frames let the failure be applied.
                SleepTillMorning();
                for (int i = 0; i < 10; i++)
                {
                    EngineLoop.Tick(0.02f);
                }
                Assert.Empty(missions.GetMissionRunning());
                // The missions fail, none counts as accomplished, and no money is paid.
                Assert.Equal(MissionState.Failed, missions.GetMissionEnd()[0].State);
                Assert.False(missions.HasAccomplishedMission(1));
                Assert.Equal(money, Player.Self.bag.Money);
            }
        }

        [Fact]
        public void ADayBeginsWithAnOrderOnTheBoardAndHandingItInPaysAndTakesItsItems()
        {
            using (new StartedGame())
            using (Screens screens = new Screens())
            {
                Actor emily = EnterMain();
                MissionManager missions = MissionManager.Self;
                SleepTillMorning();
                // The morning's order is for Emily: one to three of item 1500000.
                OrderMission order = missions.recentDeliverOrder[0];
                Assert.Equal(Emily, order.npcId);
                Assert.Equal(1500000, order.itemId);
                Assert.InRange(order.itemCount, 1, 3);
                Mission offered = missions.GetMissionActived().Find(it => it.InstanceID == order.missionIdNo);
                // The order's mission is offered among the active ones.
                Assert.NotNull(offered);

                Assert.True(missions.StartMission(offered.InstanceID, 0));
                Player.Self.bag.AddItem(1500000, 5, true);
                int money = Player.Self.bag.Money;
                FavorManager.Self.DebutProcess(Emily);
                ConversationManager.Self.Talk2Npc(emily);
                // A started order puts Commission first in her menu.
                Assert.Equal(new List<string> { "Commission", "Chat", "Give a gift", "Spar", "Leave" }, screens.menu);
                screens.click(0);
                // Picking Commission gives her line, and a further click hands the order in.
                Assert.Equal("Maybe later.", screens.lines[screens.lines.Count - 1]);
                screens.click(0);

                // Handing in takes the order's item count from five, pays its gold and sets favor
                // to its likability from 0.
                Assert.Equal(5 - order.itemCount, Player.Self.bag.GetItemCount(1500000));
                Assert.Equal(order.rewardGold, Player.Self.bag.Money - money);
                Assert.Equal(order.rewardLikability, Favor());
                Assert.Empty(missions.runningOrder);
                // The running order is gone, and the very same object is first among the recent
                // submits.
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
                // Favor starts at 10, so the penalty can be read off it.
                FavorManager.Self.GainFavorValue(Emily, 10, false);
                // Deadline plus one mornings pass; a deadline of 2 means three nights.
                for (int day = 0; day <= order.deadline; day++)
                {
                    SleepTillMorning();
                }
                for (int i = 0; i < 10; i++)
                {
                    EngineLoop.Tick(0.02f);
                }
                Assert.Empty(missions.runningOrder);
                // Failing costs half the reward, with integer division: a reward of 5 takes 10
                // down to 8.
                Assert.Equal(10 - order.rewardLikability / 2, Favor());
            }
        }
    }
}
