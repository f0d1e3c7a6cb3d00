/*
 * Runs a smithy prefab inside a started game and drives it through the message bus the way the
 * synthesis screens do. The data path is temporarily pointed at the test project folder so the
 * prefab's data loads from there, and it is restored in finally. Each step dispatches a message
 * and then checks the smithy's transforms: the hammer in the hand, the material's placement, the
 * work effect, and hiding the model.
 */
using System;
using System.IO;
using Cyrivan;
using Cyrivan.ItemSystem;
using Cyrivan.MessageSystem;
using Cyrivan.ModuleNs;
using Cyrivan.UISystemNs;
using Cyrivan.UISystemNs.Grid;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    // The bag, shop, storage, crafting and automata screens, opened as the game opens them.
    public class UiScreensTests
    {
        /// <summary>
        /// Walks up from the test binary's folder until it reaches the folder holding
        /// Game.Tests.csproj.
        /// </summary>
        static string TestsDir()
        {
            string dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Game.Tests.csproj")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            return dir;
        }

        [Fact]
        public void TheSmithHoldsTheHammerShowsTheMaterialsAndWorksWhileTheGameRuns()
        {
            using (new StartedGame())
            {
                // The start's frames load the UI from the game's own data.
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                string dataPath = Application.dataPath;
                Application.dataPath = TestsDir();
                try
                {
                    // One frame after being instantiated, the hammer is parented under the right
                    // hand at half scale.
                    GameObject smithy = Object.Instantiate(Resources.Load<GameObject>("Home/Smithy"));
                    EngineLoop.Tick(0.02f);
                    Transform hand = smithy.transform.Find("Model/Bip001 R Hand");
                    Assert.Equal(hand, smithy.transform.Find("Model/Bip001 R Hand/Hammer").parent);
                    Assert.Equal(Vector3.one * 0.5f, hand.Find("Hammer").localScale);

                    GameObject ore = new GameObject("Ore");
                    ore.AddComponent<Animator>();
                    // SynthesisMat places the material under Pos0 at a world height of -0.35, and
                    // a frame later its Animator has been removed.
                    MessageManager.Instance.Dispatch("SynthesisMat", new object[] { ore, null, null });
                    Transform pos0 = smithy.transform.Find("Pos0");
                    Assert.Equal(pos0, ore.transform.parent);
                    Assert.Equal(-0.35f, ore.transform.position.y, 3);
                    EngineLoop.Tick(0.02f);
                    Assert.Null(ore.GetComponent<Animator>());

                    // Starting the game turns on Work immediately, and one frame later Pos0's
                    // material is gone.
                    MessageManager.Instance.Dispatch("SythnessGameStart", new object[] { 1 });
                    Assert.True(smithy.transform.Find("Work").gameObject.activeSelf);
                    EngineLoop.Tick(0.02f);
                    Assert.Equal(0, pos0.childCount);
                    MessageManager.Instance.Dispatch("SythnessGameEnd", new object[] { 1f, true });
                    Assert.False(smithy.transform.Find("Work").gameObject.activeSelf);

                    // SynthesisModel with false hides the whole smithy.
                    MessageManager.Instance.Dispatch("SynthesisModel", new object[] { false });
                    Assert.False(smithy.activeSelf);
                }
                finally
                {
                    Application.dataPath = dataPath;
                }
            }
        }
    }
}
