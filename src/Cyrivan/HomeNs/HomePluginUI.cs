using System;
using UnityEngine;

namespace Cyrivan.HomeNs
{
    /// <summary>
    /// The home plugin screen: its plugin buttons call Select with their plugin id.
    /// </summary>
    public class HomePluginUI : MonoBehaviour
    {
        public event Action<int> onSelect;

        public void ShowUI()
        {
            gameObject.SetActive(true);
        }

        public void Select(int pluginId)
        {
            if (onSelect != null)
                onSelect(pluginId);
        }
    }
}
