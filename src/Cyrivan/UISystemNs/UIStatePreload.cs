using System.Collections.Generic;
using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// Screens made once and kept: a state's screen (Prefabs/&lt;its StateType&gt;) is made on its
    /// first use, and given back it waits hidden under this object for the next. It is handed out
    /// hidden, so the state sets it up before it shows it (InGameMenuState: the page, then Show).
    /// </summary>
    public class UIStatePreload : MonoBehaviour
    {
        public static UIStatePreload Instance { get; private set; }

        Dictionary<UIStateMgr.StateType, GameObject> preloads = new Dictionary<UIStateMgr.StateType, GameObject>();

        void Awake()
        {
            Instance = this;
        }

        public GameObject GetPreload(UIStateMgr.StateType type)
        {
            GameObject ui;
            if (!preloads.TryGetValue(type, out ui) || ui == null)
            {
                GameObject prefab = ResManager.Load("Prefabs/" + type);
                bool active = prefab.activeSelf;
                prefab.SetActive(false);
                ui = Instantiate(prefab, transform, false);
                prefab.SetActive(active);
                preloads[type] = ui;
            }
            return ui;
        }

        public void ReturnPreload(GameObject ui)
        {
            ui.SetActive(false);
            ui.transform.SetParent(transform, false);
        }
    }
}
