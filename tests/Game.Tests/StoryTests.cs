/*
 * Tests several separate game systems one at a time: the console command registry, the XML story
 * script manager and its save format, the one-action-per-update story gate, scene config after a
 * scenario load, stacked game flags, the concave audience area, the new-game and exit flow, and
 * locked saves. The script tests build managers on a factory that serves XML from a dictionary and
 * tick them by hand. In finally they always unsubscribe the managers' event proxies, because those
 * proxies listen on the shared MessageManager and would otherwise react in later tests. Unity
 * objects are destroyed and then a zero-length tick is run, since Destroy takes effect only at the
 * end of a frame.
 */
using System;
using System.Collections.Generic;
using Commonder;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    // A command object as CCC_Cmd is one: a component that registers its [Comond] methods on Start.
    class ConsoleCmds : MonoBehaviour, ICmd
    {
        /// <summary>
        /// Each call is recorded with its parsed arguments, so a test can check both the converted
        /// values and the order of the calls.
        /// </summary>
        public List<string> ran = new List<string>();

        void Start()
        {
            // Registration happens in Start, not on AddComponent, so one tick must pass before any
            // command can be executed.
            Cmd.Self.Rigiste(this);
        }

        /// <summary>
        /// The test expects this private method to be found and run, so registration also picks up
        /// non-public methods.
        /// </summary>
        [Comond("Date", "JumpDate", "jump", false)]
        private void JumpDate(int year, int month, int day)
        {
            ran.Add("JumpDate " + year + "/" + month + "/" + day);
        }

        [Comond("Util", "Say", "say", false)]
        public void Say(string text, bool loud, float volume)
        {
            ran.Add("Say " + text + " " + loud + " " + volume);
        }

        /// <summary>
        /// Always throws, so the test can expect Execute to return false rather than pass the
        /// exception on.
        /// </summary>
        [Comond("Util", "Boom", "throws", false)]
        void Boom()
        {
            throw new InvalidOperationException("boom");
        }
    }

    public class ConsoleTests
    {
        [Fact]
        public void ConsoleRunsARegisteredCommandByNameWithTypedArgumentsAndRefusesBadLines()
        {
            GameObject go = new GameObject("Cmd");
            ConsoleCmds cmds = go.AddComponent<ConsoleCmds>();
            // This tick runs Start, which registers the commands.
            EngineLoop.Tick(0f);
            try
            {
                // The command name is given in lower case and still matches JumpDate, so names are
                // matched regardless of case.
                Assert.True(Cmd.Self.Execute("jumpdate 2 3 14"));
                // Arguments are converted to each parameter's type: "1" becomes the bool true,
                // printed as True, and "0.5" becomes the float 0.5.
                Assert.True(Cmd.Self.Execute("Say hi 1 0.5"));
                Assert.Equal(new[] { "JumpDate 2/3/14", "Say hi True 0.5" }, cmds.ran);

                // Too few arguments, a non-number for an int, a word that is not a bool, an
                // unknown name and a throwing command all return false. None of them adds to ran,
                // which stays at its two entries.
                Assert.False(Cmd.Self.Execute("JumpDate 2 3"));
                Assert.False(Cmd.Self.Execute("JumpDate 2 x 14"));
                Assert.False(Cmd.Self.Execute("Say hi maybe 1"));
                Assert.False(Cmd.Self.Execute("NoSuchCommand"));
                Assert.False(Cmd.Self.Execute("Boom"));
                Assert.Equal(2, cmds.ran.Count);

                // ClearAll removes every registration, so a line that worked before now fails.
                Cmd.Self.ClearAll();
                Assert.False(Cmd.Self.Execute("Say hi 1 0.5"));
            }
            finally
            {
                // Clearing again here means a failed assertion leaves no command registered for
                // other tests.
                Cmd.Self.ClearAll();
                Object.Destroy(go);
                EngineLoop.Tick(0f);
            }
        }
    }
}

namespace Game.Tests
{
    using System.Xml;
    using MiraFen;
    using RensaTia;

    // The game's script factory with its scripts given here instead of read from the data folder.
    class ScriptsHere : CCFactory
    {
        /// <summary>
        /// Script XML text, keyed by script id.
        /// </summary>
        readonly Dictionary<int, string> scripts;

        public ScriptsHere(Dictionary<int, string> scripts)
        {
            this.scripts = scripts;
        }

        /// <summary>
        /// An id that is not in the dictionary returns null, which the tests use for a script whose
        /// file is gone. A known id is parsed afresh on every call, and the root Script element is
        /// returned.
        /// </summary>
        public override XmlNode LoadScript(int id)
        {
            string text;
            if (!scripts.TryGetValue(id, out text))
            {
                return null;
            }
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(text);
            return doc.DocumentElement;
        }
    }

    public class ScriptTests
    {
        /// <summary>
        /// Script 1 sets Global runs to 0 and loads scripts 2 and 3. Script 2's init sets its own
        /// step to 2, and its repeating wait adds step to runs each time script 3 ends
        /// Accomplished. Its blocked trigger has an empty Condition, and the tests expect it never
        /// to fire. Script 3 ends itself Accomplished on its first run. Script 5 adds 1 to letters
        /// on each WhenLetterClose for text 300.
        /// </summary>
        static readonly Dictionary<int, string> Scripts = new Dictionary<int, string>
        {
            { 1, @"<Script><Trigger name='start'><Action>
                     <SetVar name='runs' scope='Global' value='0'/>
                     <LoadScript missionId='2'/><LoadScript missionId='3'/>
                   </Action></Trigger></Script>" },
            { 2, @"<Script>
                     <Trigger name='wait' repeat='true'>
                       <Event><ScriptEnd missionId='3' result='Accomplished'/></Event>
                       <Condition><And/></Condition>
                       <Action><SetVar name='runs' scope='Global' set='+' value='$step'/></Action>
                     </Trigger>
                     <Trigger name='blocked'><Condition/><Action><SetVar name='never' scope='Global' value='1'/></Action></Trigger>
                     <Trigger name='init'><Action><SetVar name='step' scope='Script' value='2'/></Action></Trigger>
                   </Script>" },
            { 3, @"<Script><Trigger><Action><EndScript missionId='0' result='Accomplished'/></Action></Trigger></Script>" },
            { 5, @"<Script><Trigger name='read' repeat='true'>
                     <Event><WhenLetterClose textId='300'/></Event>
                     <Action><SetVar name='letters' scope='Global' set='+' value='1'/></Action>
                   </Trigger></Script>" },
        };

        [Fact]
        public void ASavedScriptWhoseFileIsGoneIsDroppedOnLoadAndAnUnknownStatementStopsAScript()
        {
            PsScriptMgr mgr = PsScriptMgr.Create(new ScriptsHere(Scripts));
            PsScriptMgr loaded = null;
            try
            {
                // Script 5 is loaded and ticked so that it is part of the saved state.
                mgr.AddToLoadList(5);
                mgr.Tick();
                Dictionary<int, string> fewer = new Dictionary<int, string>
                {
                    { 6, "<Script><Trigger><Action><NoSuchAction/></Action></Trigger></Script>" },
                };
                // The factory used for loading has no script 5, so the saved script cannot be
                // rebuilt and is left out of CurScript.
                loaded = PsScriptMgr.Deserialize(new ScriptsHere(fewer), PsScriptMgr.Serialize(mgr));
                Assert.Empty(loaded.CurScript);
                // Script 6 uses an action the manager does not know. After one tick it is no
                // longer running.
                loaded.AddToLoadList(6);
                loaded.Tick();
                Assert.Empty(loaded.CurScript);
            }
            finally
            {
                // Each manager's proxies are unsubscribed so that they stop reacting to messages
                // from other tests.
                mgr._EventProxyMgr.UnsubscribeAll();
                if (loaded != null)
                {
                    loaded._EventProxyMgr.UnsubscribeAll();
                }
            }
        }

        [Fact]
        public void AGameSignalReachesTheScriptEventOfItsNameThroughItsProxy()
        {
            PsScriptMgr mgr = PsScriptMgr.Create(new ScriptsHere(Scripts));
            try
            {
                // letters must exist before script 5's += action adds to it.
                mgr.Vars["letters"] = new Variable(0);
                mgr.AddToLoadList(5);
                mgr.Tick();
                // Text 299 does not match textId 300 and leaves letters at 0. Each of the two 300s
                // adds 1, giving 2. A tick follows each dispatch so the script can react.
                Cyrivan.MessageSystem.MessageManager.Instance.Dispatch("CloseLetter", new object[] { 299 });
                mgr.Tick();
                Cyrivan.MessageSystem.MessageManager.Instance.Dispatch("CloseLetter", new object[] { 300 });
                mgr.Tick();
                Cyrivan.MessageSystem.MessageManager.Instance.Dispatch("CloseLetter", new object[] { 300 });
                mgr.Tick();
                Assert.Equal(2, (int)mgr.Vars["letters"].Value);

                // An ended script no longer listens.
                mgr.CloseScript(5, PsScript.EResult.Failed);
                // The tick lets the close take effect before the next letter is dispatched.
                mgr.Tick();
                Cyrivan.MessageSystem.MessageManager.Instance.Dispatch("CloseLetter", new object[] { 300 });
                mgr.Tick();
                Assert.Equal(2, (int)mgr.Vars["letters"].Value);
            }
            finally
            {
                mgr._EventProxyMgr.UnsubscribeAll();
            }
        }

        [Fact]
        public void ScriptsLoadEachOtherWaitForAnEndAndKeepTheirStateThroughASave()
        {
            List<string> ended = new List<string>();
            // Records each ended script as id:result in the order the ends happen.
            Action<PsScript> onEnd = s => ended.Add(s.Id + ":" + s.Result);
            InternalEvent.Instance.eventScriptEnd += onEnd;
            PsScriptMgr mgr = PsScriptMgr.Create(new ScriptsHere(Scripts));
            PsScriptMgr loaded = null;
            try
            {
                mgr.AddToLoadList(1);
                // Over these three ticks, script 1 runs and loads scripts 2 and 3, script 3 ends
                // Accomplished, and script 2's wait adds its step: 0 + 2 = 2.
                for (int i = 0; i < 3; i++)
                {
                    mgr.Tick();
                }
                Assert.Equal(new[] { "1:Max", "3:Accomplished" }, ended);
                Assert.Equal(2, (int)mgr.Vars["runs"].Value);
                Assert.False(mgr.Vars.ContainsKey("never"));
                // Only script 2 is left running, because its wait trigger repeats.
                Assert.Equal(new[] { 2 }, mgr.CurScript.ConvertAll(s => s.Id));

                // The old manager is serialized first, then unsubscribed and cleared, so that only
                // the reloaded manager reacts from here on.
                byte[] saved = PsScriptMgr.Serialize(mgr);
                mgr._EventProxyMgr.UnsubscribeAll();
                mgr.Clear();
                loaded = PsScriptMgr.Deserialize(new ScriptsHere(Scripts), saved);
                // Loading script 3 again ends it Accomplished. The reloaded script 2 still has
                // step 2, so runs goes from 2 to 4, which shows that both the Global var and the
                // Script-scoped var survived the save.
                loaded.AddToLoadList(3);
                loaded.Tick();
                loaded.Tick();
                Assert.Equal(4, (int)loaded.Vars["runs"].Value);

                // A script ended from outside tells its listeners how; a Failed end does not count.
                loaded.AddToLoadList(3);
                loaded.CloseScript(3, PsScript.EResult.Failed);
                // There is no XML for script 4, so it never starts, and CurScript is empty once
                // script 2 is closed.
                loaded.AddToLoadList(4);
                loaded.Tick();
                loaded.CloseScript(2, PsScript.EResult.Failed);
                loaded.Tick();
                Assert.Equal("2:Failed", ended[ended.Count - 1]);
                Assert.Empty(loaded.CurScript);
                // runs stays at 4 because script 3's Failed end did not match the wait trigger.
                Assert.Equal(4, (int)loaded.Vars["runs"].Value);
            }
            finally
            {
                InternalEvent.Instance.eventScriptEnd -= onEnd;
                mgr._EventProxyMgr.UnsubscribeAll();
                if (loaded != null)
                {
                    loaded._EventProxyMgr.UnsubscribeAll();
                }
            }
        }
    }
}

namespace Game.Tests
{
    using Cyrivan;
    using Cyrivan.ModuleNs;
    using Cyrivan.ScenarioNs;
    using RensaTia;

    public class StoryModuleTests
    {
        [Fact]
        public void OneUniqueStoryActionRunsPerUpdate()
        {
            using (new StartedGame())
            {
                CCScriptAssistantMgr gate = Module<CCScriptAssistantMgr>.Self;
                List<string> ran = new List<string>();
                gate.Subscribe(ran.Add);
                // RunUniqueAction closes the gate for the rest of the update. A single 0.1-second
                // tick opens it again, and by then the subscriber has received the action's text.
                Assert.True(gate.CheckCanRunUniqueAction());
                gate.RunUniqueAction("npc 1");
                Assert.False(gate.CheckCanRunUniqueAction());
                EngineLoop.Tick(0.1f);
                Assert.True(gate.CheckCanRunUniqueAction());
                Assert.Equal(new[] { "npc 1" }, ran);
            }
        }

        [Fact]
        public void TheCurrentSceneConfigFollowsTheScenarioLoaded()
        {
            using (new StartedGame())
            {
                ScenarioModule scenario = Module<ScenarioModule>.Self;
                // Two ticks let the started game settle before the scenario is switched.
                EngineLoop.Tick(0.1f);
                EngineLoop.Tick(0.1f);
                DungeonWeatherTests.SceneObjects(Scenes.Voxeldungeon, "Dev/VoxelDungeon");
                scenario.LoadScenario(Scenes.Voxeldungeon);
                // Three ticks allow the dungeon scenario to load before its config is read.
                EngineLoop.Tick(0.1f);
                EngineLoop.Tick(0.1f);
                EngineLoop.Tick(0.1f);
                Assert.Equal(Scenes.Voxeldungeon, scenario.CurSceneCfg.sceneName);
                Assert.False(scenario.CurSceneCfg.isMainScene);
                // The first exit portal position comes from the dungeon's scene config.
                Assert.Equal(new Vector3(193.47f, 64.39f, -18.82f), scenario.CurSceneCfg.PortalOut[0].pos);
            }
        }
    }
}

namespace Game.Tests
{
    using Cyrivan;
    using Cyrivan.GameFlagNs;

    public class GameFlagTests
    {
        [Fact]
        public void AFlagStaysOnWhileAnyHolderKeepsItAndStopsTheGameMeanwhile()
        {
            GameFlag flags = new GameFlag();
            List<Flag> changed = new List<Flag>();
            // Eventor is handed each flag that changes.
            flags.Eventor += changed.Add;
            BoolTrue sleep = new BoolTrue();
            BoolTrue cutscene = new BoolTrue();

            // Invincible alone keeps Gaming true.
            flags.Add(Flag.Invincible, sleep);
            Assert.True(flags.Gaming);
            flags.Add(Flag.CutScene, sleep);
            flags.Add(Flag.CutScene, cutscene);
            // CutScene has two holders. Removing sleep still leaves cutscene holding it, so the
            // flag stays on and Gaming is false.
            flags.Remove(Flag.CutScene, sleep);
            Assert.True(flags.HasFlag(Flag.CutScene));
            Assert.False(flags.Gaming);
            flags.Remove(Flag.CutScene, cutscene);
            // Removing a holder that is already gone changes nothing: the flag stays off and
            // Gaming stays true.
            flags.Remove(Flag.CutScene, cutscene);
            Assert.True(flags.Gaming);
            // The six Add and Remove calls above are expected to raise five Eventor calls.
            Assert.Equal(5, changed.Count);
        }
    }
}

namespace Game.Tests
{
    using Cyrivan.PKSystemNs;

    public class AreaShapeTests
    {
        [Fact]
        public void AnAudienceAreaHoldsWhatIsInsideItsConcaveOutlineAndHeight()
        {
            // An L: the square 0..4 x 0..4 less its corner 2..4 x 2..4.
            float[,] corners = { { 0, 0 }, { 4, 0 }, { 4, 2 }, { 2, 2 }, { 2, 4 }, { 0, 4 } };
            GameObject root = new GameObject("Area");
            AudienceArea area = root.AddComponent<AudienceArea>();
            // The corners become points on the XZ plane at y = 0. Each point is parented under
            // root, so Destroy(root) removes them all.
            area.pointsArray = new Transform[corners.GetLength(0)];
            for (int i = 0; i < area.pointsArray.Length; i++)
            {
                area.pointsArray[i] = new GameObject("p" + i).transform;
                area.pointsArray[i].parent = root.transform;
                area.pointsArray[i].position = new Vector3(corners[i, 0], 0, corners[i, 1]);
            }
            Transform who = new GameObject("who").transform;
            who.parent = root.transform;
            try
            {
                // (x 1, z 3) lies in the L's left arm, x 0..2 and z 2..4.
                who.position = new Vector3(1, 0, 3);
                Assert.True(area.IsInRange(who));
                // (x 3, z 3) lies in the removed corner, so the concave outline excludes it.
                who.position = new Vector3(3, 0, 3);
                Assert.False(area.IsInRange(who));
                // (x 3, z 1) lies in the bottom strip, z 0..2.
                who.position = new Vector3(3, 0, 1);
                Assert.True(area.IsInRange(who));
                // This has the same XZ as the point inside, but y = 5 is outside the area's
                // height.
                who.position = new Vector3(3, 5, 1);
                Assert.False(area.IsInRange(who));
            }
            finally
            {
                Object.Destroy(root);
                EngineLoop.Tick(0f);
            }
        }
    }
}

namespace Game.Tests
{
    using Ccc;
    using Cyrivan;
    using Cyrivan.ModuleNs;
    using Cyrivan.ScenarioNs;
    using Fenbemex;

    public class GameSessionTests
    {
        [Fact]
        public void ANewGameStartsTheClockAfreshInTheMainSceneAndLeavingGoesToTheStartScene()
        {
            using (new StartedGame())
            {
                // The clock is moved away from the start, so the reset below can be seen.
                TimeManager.Self.SetDateTime(new GameDateTime(1, 2, 3, 14, 30, 0), false, TimeManager.JumpingType.Test);
                Module<GameMgr>.Self.NewGame();
                Module<GameMgr>.Self.NewGameEnterGaming();
                EngineLoop.Tick(0f);
                EngineLoop.Tick(0f);
                // After two frames, NewGame has reset the clock to year 1, month 1, day 1 at 07:00
                // and loaded the main scene.
                Assert.Equal(new GameDateTime(1, 1, 1, 7, 0, 0), TimeManager.Self.DateTime);
                Assert.Equal(Scenes.Main, Module<ScenarioModule>.Self.CurrentScenarioName);

                // Leaving the game switches to the Start scene within two frames.
                Module<GameMgr>.Self.ExitGaming();
                EngineLoop.Tick(0f);
                EngineLoop.Tick(0f);
                Assert.Equal(Scenes.Start, Module<ScenarioModule>.Self.CurrentScenarioName);
            }
        }
    }
}

namespace Game.Tests
{
    using Ccc;
    using Cyrivan;
    using Cyrivan.ArchiveNs;
    using Cyrivan.ModuleNs;
    using Fenbemex;

    public class SaveLockTests
    {
        [Fact]
        public void ALockedSaveIsKeptWhenTheGameSavesAgain()
        {
            using (new StartedGame())
            {
                // A fresh game has no saves.
                Assert.Empty(Module<GameMgr>.Self.GetSortedSummary());
                GameDateTime saved = new GameDateTime(1, 2, 3, 14, 30, 0);
                TimeManager.Self.SetDateTime(saved, false, TimeManager.JumpingType.Test);
                Singleton<Archive>.Instance.SaveCurPlayer();

                // Locks the only save so far, the one written at the first date.
                Archive.LockArchive(Module<GameMgr>.Self.GetSortedSummary()[0][0]);
                TimeManager.Self.SetDateTime(new GameDateTime(1, 3, 3, 8, 0, 0), false, TimeManager.JumpingType.Test);
                // A second save is made at a later date. Loading then returns the first date, so
                // the locked save was kept rather than overwritten.
                Singleton<Archive>.Instance.SaveCurPlayer();
                Assert.True(Singleton<Archive>.Instance.LoadCurPlayer());
                Assert.Equal(saved, TimeManager.Self.DateTime);
            }
        }
    }
}
