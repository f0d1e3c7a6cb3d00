using System;
using System.Collections;
using Cyrivan.ModuleNs;
using UnityEngine;

namespace Cyrivan.ScenarioNs
{
    /// <summary>
    /// The current scenario (scene) and the move to another: BeginLoadEventor, the load over the
    /// next frame, then EndLoadEventor with the new scenario current.
    /// </summary>
    public class ScenarioModule : Module<ScenarioModule>
    {
        public class Arg
        {
            public string fromSceneName;
            public string toScenarioName;

            /// <summary>
            /// The scenario being loaded.
            /// </summary>
            public string scenarioName
            {
                get { return toScenarioName; }
            }

            public bool IsMain
            {
                get { return toScenarioName == Scenes.Main; }
            }
        }

        public event Action<Arg> BeginLoadEventor;

        public event Action<Arg> EndLoadEventor;

        /// <summary>
        /// The game begins in the start scene, the first one the engine loads.
        /// </summary>
        public string CurrentScenarioName { get; private set; } = Scenes.Start;

        public bool Loading { get; private set; }

        /// <summary>
        /// The portal of the last load.
        /// </summary>
        public PortalData PortalData { get; private set; }

        /// <summary>
        /// The scenario that things spawned now belong to: during a load the one being loaded.
        /// </summary>
        public string CurScenarioNameForGeneration
        {
            get { return Loading ? PortalData.toScenario : CurrentScenarioName; }
        }

        /// <summary>
        /// The configuration of the current scenario (null for one the game config lacks).
        /// </summary>
        public GameConfigNs.SceneConfig CurSceneCfg
        {
            get { return Module<GameConfigModule>.Self.GameConfig.GetScene(CurrentScenarioName); }
        }

        public bool IsMainScene()
        {
            return CurrentScenarioName == Scenes.Main;
        }

        public void LoadScenario(string scenarioName, int portalIndex = 0)
        {
            LoadScenario(new PortalData
            {
                fromScenario = CurrentScenarioName,
                toScenario = scenarioName,
                portalIndex = portalIndex,
            });
        }

        /// <summary>
        /// Moves the player to pos and rot (Euler angles) in the scenario.
        /// </summary>
        public void TransferToScenario(string scenarioName, Vector3 pos, Vector3 rot)
        {
            LoadScenario(new PortalData
            {
                disableJsonData = true,
                fromScenario = CurrentScenarioName,
                toScenario = scenarioName,
                toPosRots = new PortalData.PosRot[] { new PortalData.PosRot { pos = pos, rot = rot } },
            });
        }

        public void LoadScenario(PortalData data)
        {
            if (Loading)
            {
                Debug.LogError("scenario load while loading: " + data.toScenario);
                return;
            }
            PortalData = data;
            Loading = true;
            Singleton<TaskRunner>.Instance.StartCoroutine(Load(new Arg { fromSceneName = CurrentScenarioName, toScenarioName = data.toScenario }));
        }

        private IEnumerator Load(Arg arg)
        {
            if (BeginLoadEventor != null)
            {
                BeginLoadEventor(arg);
            }
            // The scene's own objects come up over the frames the load takes, after the screens
            // opened with it have started.
            yield return null;
            yield return null;
            CurrentScenarioName = arg.toScenarioName;
            Loading = false;
            Debug.Log("scenario loaded: " + CurrentScenarioName);
            if (EndLoadEventor != null)
            {
                EndLoadEventor(arg);
            }
        }
    }
}
