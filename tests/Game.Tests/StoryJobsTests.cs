/*
 * Drives the opening story inside a started game. Frames advance in fixed 0.02-second steps, the
 * professor's talk menu is captured from the message bus, and dialog, menu and offer-page buttons
 * are clicked the way a player would click them. Talk listens for the two messages that carry the
 * menu and the click callback, and it must be disposed so that its handlers leave the shared
 * MessageManager. The tests check that the first script offers mission 1100329 and that accepting
 * it on the offer page starts it. They also check that adding item 2060001 accomplishes it and
 * unloads its script, and that doors lead into the institute scene and back out.
 */
using System;
using System.Collections.Generic;
using Cyrivan;
using Cyrivan.ActorNs;
using Cyrivan.Conversations;
using Cyrivan.FavorSystemNs;
using Cyrivan.Missions;
using Cyrivan.MessageSystem;
using Cyrivan.ModuleNs;
using Cyrivan.NotebookSystem;
using Cyrivan.PortalNs;
using Cyrivan.ScenarioNs;
using Cyrivan.UISystemNs;
using InControl;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // The story from the start: its scripts, the missions they deliver and the offer page.
    public class StoryJobsTests
    {
        const int Professor = 4000094;
        const int InstituteMission = 1100329;

        // The talk menu and the lines the talk screen is handed, and the callback a click calls.
        class Talk : IDisposable
        {
            /// <summary>
            /// Only ShowCommunicateChoice fills this, so it stays null until the professor's menu
            /// has been shown, and Pick cannot run before a talk.
            /// </summary>
            public List<string> menu;
            /// <summary>
            /// Holds whichever callback arrived last. Callers pass it a menu index, so the menu's
            /// own callback must be the latest one when they click.
            /// </summary>
            public Action<int> click;
            readonly Action<object[]> onDialog;
            readonly Action<object[]> onMenu;

            public Talk()
            {
                // When the dialog message's third argument is null, the callback taken from the
                // menu is kept rather than cleared.
                onDialog = a => { if (a[2] != null) click = (Action<int>)a[2]; };
                onMenu = a => { menu = (List<string>)a[0]; click = (Action<int>)a[2]; };
                // The handlers are kept in fields so that Dispose unsubscribes the very same
                // delegate instances.
                MessageManager.Instance.Subscribe("ShowDialogChoice", onDialog);
                MessageManager.Instance.Subscribe("ShowCommunicateChoice", onMenu);
            }

            public void Dispose()
            {
                MessageManager.Instance.Unsubscribe("ShowDialogChoice", onDialog);
                MessageManager.Instance.Unsubscribe("ShowCommunicateChoice", onMenu);
            }

            // The player talks to the professor and picks the entry of the menu.
            public void Pick(string entry)
            {
                // Talk2Npc is expected to raise ShowCommunicateChoice, which sets menu and click
                // before the entry is looked up. An entry that is not in the menu gives an index
                // of -1.
                ConversationManager.Self.Talk2Npc(ActorMgr.Self.Get(Professor));
                click(menu.IndexOf(entry));
                // Two frames let the dialog or page behind the picked entry appear.
                Ticks(2);
            }
        }

        /// <summary>
        /// Each frame is 0.02 seconds. The tests allow 3 frames after the start for the story's
        /// first script to deliver the mission.
        /// </summary>
        static void Ticks(int n)
        {
            for (int i = 0; i < n; i++)
            {
                EngineLoop.Tick(0.02f);
            }
        }

        [Fact]
        public void TheStorysFirstScriptDeliversTheProfessorsMissionFromTheStart()
        {
            using (new StartedGame())
            {
                Ticks(3);
                // The professor's first offered mission must be the institute mission, with its
                // script still loaded, before anything is accepted.
                Mission mission = MissionManager.Self.GetActivedMissionByNPC(Professor)[0];
                Assert.Equal(InstituteMission, mission.InstanceID);
                Assert.Equal("The institute", TextMgr.GetStr(mission.MissionShowName));
                Assert.NotNull(Module<Ccc.Story>.Self.ScriptMgr.FindScriptById(InstituteMission));
            }
        }

        // The offer page of the professor's mission, and the institute it opens.
        [Fact]
        public void TheProfessorsOfferPageStartsHisMissionAndOnceItIsDoneHeOffersResearch()
        {
            using (new StartedGame())
            using (Talk talk = new Talk())
            {
                Ticks(3);
                FavorManager.Self.DebutProcess(Professor);
                talk.Pick("The institute");
                Assert.Equal("Bring me a data disc and my institute opens.", UIStateComm.Instance.dialogChoice.transform.Find("Content").GetComponent<TMPro.TextMeshProUGUI>().text);
                // Next on the dialog leads to the mission's offer page, which is searched for
                // under DialogUIParent after two frames.
                UIStateComm.Instance.dialogChoice.transform.Find("Next").GetComponent<Button>().onClick.Invoke();
                Ticks(2);

                MissionPageCtr page = UIStateComm.Instance.DialogUIParent.GetComponentInChildren<MissionPageCtr>();
                Assert.Equal("The professor needs a data disc to open his institute.", page.transform.Find("Description").GetComponent<TMPro.TextMeshProUGUI>().text);
                page.transform.Find("Choice0").GetComponent<Button>().onClick.Invoke();
                Ticks(2);
                // Unity's == treats a destroyed object as null, so this checks that Choice0 closed
                // the page.
                Assert.True(page == null);
                Assert.Equal(InstituteMission, MissionManager.Self.GetMissionRunning()[0].InstanceID);
                // Research is not offered while the mission is still running.
                Assert.False(BlueprintResearchManager.Self.CanResearchNpc(Professor));

                // Adding the item finishes the mission within two frames. Its script is then
                // unloaded, and a new talk lists Research.
                Player.Self.bag.AddItem(2060001, 1, true);
                Ticks(2);
                Assert.True(MissionManager.Self.HasAccomplishedMission(InstituteMission));
                Assert.Null(Module<Ccc.Story>.Self.ScriptMgr.FindScriptById(InstituteMission));
                ConversationManager.Self.Talk2Npc(ActorMgr.Self.Get(Professor));
                Assert.Contains("Research", talk.menu);
            }
        }

        // A door as the scene holds it, which the player walks through.
        static void WalkThrough(string scene)
        {
            // The door has a trigger box collider, a Portal to the scene and auto-entry. One frame
            // lets its components start before the player is moved onto it. Five frames then allow
            // the scene switch, and the door is destroyed afterwards.
            GameObject door = new GameObject("To" + scene);
            door.AddComponent<BoxCollider>().isTrigger = true;
            door.AddComponent<Portal>().sceneName = scene;
            door.AddComponent<PortalAutoEnter>();
            Ticks(1);
            Player.Self.GamePos = door.transform.position;
            Ticks(5);
            UnityEngine.Object.Destroy(door);
        }

        // The institute's scene.
        [Fact]
        public void TheInstitutesDoorLeadsToTheProfessorWhoseOfferPageStartsHisMissionAndItsWayOutToTown()
        {
            using (new StartedGame())
            using (Talk talk = new Talk())
            {
                Ticks(3);
                WalkThrough(Scenes.Science);
                Assert.Equal(Scenes.Science, ScenarioModule.Self.CurrentScenarioName);
                // Pressing and releasing F across one frame is expected to open the talk menu next
                // to the professor, which fills talk.menu for the click below.
                InputManager.SetKey(Key.F, true);
                Ticks(1);
                InputManager.SetKey(Key.F, false);
                Ticks(2);
                talk.click(talk.menu.IndexOf("The institute"));
                Ticks(2);
                UIStateComm.Instance.dialogChoice.transform.Find("Next").GetComponent<Button>().onClick.Invoke();
                Ticks(2);
                UIStateComm.Instance.DialogUIParent.GetComponentInChildren<MissionPageCtr>().transform.Find("Choice0").GetComponent<Button>().onClick.Invoke();
                Ticks(2);
                Assert.Equal(InstituteMission, MissionManager.Self.GetMissionRunning()[0].InstanceID);

                // The way back uses the same door mechanism, aimed at the main scene.
                WalkThrough(Scenes.Main);
                Assert.Equal(Scenes.Main, ScenarioModule.Self.CurrentScenarioName);
            }
        }
    }
}
