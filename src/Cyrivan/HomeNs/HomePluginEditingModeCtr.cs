using System;
using Cyrivan.ModuleNs;
using UnityEngine;

namespace Cyrivan.HomeNs
{
    /// <summary>
    /// The scene object of the home plugin state: picking a plugin in the plugin screen fits it
    /// to the home or takes it out again (HomePluginMgr); ending the edit calls back the state's
    /// owner.
    /// </summary>
    public class HomePluginEditingModeCtr : MonoBehaviour
    {
        Action onEnd;

        public void SetCB(Action onEnd)
        {
            this.onEnd = onEnd;
        }

        public void EnterMode()
        {
        }

        /// <summary>
        /// The plugin picked in the plugin screen changes state.
        /// </summary>
        public void SetPos(int pluginId)
        {
            HomePluginMgr plugins = Module<HomePluginMgr>.Self;
            plugins.SetPluginActive(pluginId, !plugins.IsPluginActive(pluginId));
        }

        public void EndEdit()
        {
            if (onEnd != null)
                onEnd();
        }
    }
}
