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
        public List<string> ran = new List<string>();

        void Start()
        {
            Cmd.Self.Rigiste(this);
        }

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
            EngineLoop.Tick(0f);
            try
            {
                Assert.True(Cmd.Self.Execute("jumpdate 2 3 14"));
                Assert.True(Cmd.Self.Execute("Say hi 1 0.5"));
                Assert.Equal(new[] { "JumpDate 2/3/14", "Say hi True 0.5" }, cmds.ran);

                Assert.False(Cmd.Self.Execute("JumpDate 2 3"));
                Assert.False(Cmd.Self.Execute("JumpDate 2 x 14"));
                Assert.False(Cmd.Self.Execute("Say hi maybe 1"));
                Assert.False(Cmd.Self.Execute("NoSuchCommand"));
                Assert.False(Cmd.Self.Execute("Boom"));
                Assert.Equal(2, cmds.ran.Count);

                Cmd.Self.ClearAll();
                Assert.False(Cmd.Self.Execute("Say hi 1 0.5"));
            }
            finally
            {
                Cmd.Self.ClearAll();
                Object.Destroy(go);
                EngineLoop.Tick(0f);
            }
        }
    }
}
