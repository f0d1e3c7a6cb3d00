using System.Collections.Generic;
using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// Screens made once and kept: a state's screen (Prefabs/&lt;its StateType&gt;) is made on its
    /// first use, and given back it waits hidden under this object for the next. It is handed out
    /// hidden: the state sets it up, then shows it as it comes on top.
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
                ui = Instantiate(ResManager.Load("Prefabs/" + type), transform, false);
                ui.SetActive(false);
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
