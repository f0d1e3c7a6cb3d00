/*
 * A portal to the scene sceneName, entered at index protalIndex. On Awake it registers with
 * PortalModule, which stores and restores its limit text. On Start it registers with a scene
 * config: the target scene's config when the current scene is a main scene, otherwise the current
 * scene's. CanPortal blocks travel while limit text is set and, when asked, while the scene's time
 * guard is outside its window. Do loads the target scene unless it is already the current one.
 */
using UnityEngine;
using Cyrivan.ModuleNs;
using Cyrivan.MessageSystem;
using GameConfigNs;
using System.Collections.Generic;
using Cyrivan.ScenarioNs;
using Cyrivan.FavorSystemNs;

namespace Cyrivan.PortalNs
{
    public class Portal : MonoBehaviour, IPortal
    {
        [SerializeField]
        private int portalId;
        [SerializeField]
        public string limitText;
        /// <summary>
        /// Cached on first access; if GetTimeGuard returns null, it is looked up again on every
        /// access.
        /// </summary>
        private TimeGuard mCacheTimeGuard;
        [SerializeField]
        public string sceneName;
        [SerializeField]
        public int protalIndex;
        private bool curSceneisMain = false;
        private SceneConfig registScene;

        public List<int> guardNpcId;
        public FavorRelationshipId guardNpcFavorRelationship;

        public TimeGuard TimeGuard
        {
            get
            {
                if (mCacheTimeGuard == null)
                {
                    mCacheTimeGuard = Module<TimeGuardManager>.Self.GetTimeGuard(sceneName);
                }

                return mCacheTimeGuard;
            }
        }

        public bool CanPortal(bool checkTimeGuard = false)
        {
            bool can = true;
            can &= string.IsNullOrEmpty(limitText);
            // With checkTimeGuard false this always passes; with true it needs either no guard for
            // the scene or IsNowBetween to return true.
            can &= !checkTimeGuard || checkTimeGuard && (TimeGuard == null || TimeGuard.IsNowBetween());

            return can;
        }

        public void Do()
        {
            // Loading the scene that is already current is refused with an error log.
            if (sceneName == Module<ScenarioModule>.Self.CurrentScenarioName)
            {
                Debug.LogError("same scene:" + this.sceneName);
                return;
            }
            Module<ScenarioModule>.Self.LoadScenario(sceneName, protalIndex);
        }

        private void Awake()
        {
            // If PortalModule isn't loaded, the portal skips registration, so no saved limit text
            // is applied to it.
            if (Module<PortalModule>.Self != null)
            {
                Module<PortalModule>.Self.Register(this);
            }
        }

        private void Start()
        {
            SceneConfig curScene = Module<ScenarioModule>.Self.CurSceneCfg;
            SceneConfig portalScene = Module<GameConfigModule>.Self.GameConfig.GetScene(sceneName);
            if (portalScene == null || curScene == null)
                return;

            // From a main scene the portal is recorded under the scene it leads to; from any other
            // scene it is recorded under the current one. The flag is passed on so the config
            // knows which case applies.
            registScene = curScene.isMainScene ? portalScene : curScene;
            curSceneisMain = curScene.isMainScene;
            registScene.RegistPortal(this, curSceneisMain);
        }

        void OnDestroy()
        {
            // registScene stays null when Start returned early, so there is nothing to undo.
            if(registScene != null)
                registScene.UnRegistPortal(this, curSceneisMain);
        }



        int IPortal.GetPortalId()
        {
            return portalId;
        }

        string IPortal.GetLimitText()
        {
            return limitText;
        }

        void IPortal.SetLimitText(string text)
        {
            limitText = text;
        }
    }
}
