using System;
using System.Collections.Generic;
using Cyrivan.TreasureRevealerNs;
using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The treasure finder's screen: the revealer hands it the nearest targets it lights up, and
    /// the player's choice of one (Select, by its place in that list) goes back to the revealer,
    /// which keeps it marked.
    /// </summary>
    public class TreasureRevealerUICtr : MonoBehaviour, ITreasureRevealerUI
    {
        public static TreasureRevealerUICtr Instance { get; private set; }

        public Action<TreasureRevealer.ItemMetaData> OnGetTargetCB { get; set; }

        List<TreasureRevealer.ItemMetaData> targets = new List<TreasureRevealer.ItemMetaData>();

        void Awake()
        {
            Instance = this;
        }

        public void OnAim(List<TreasureRevealer.ItemMetaData> target)
        {
            targets = new List<TreasureRevealer.ItemMetaData>(target);
        }

        public void Select(int index)
        {
            if (index >= 0 && index < targets.Count && OnGetTargetCB != null)
            {
                OnGetTargetCB(targets[index]);
            }
        }

        public void Exit()
        {
            if (Instance == this)
            {
                Instance = null;
            }
            Destroy(gameObject);
        }
    }
}
