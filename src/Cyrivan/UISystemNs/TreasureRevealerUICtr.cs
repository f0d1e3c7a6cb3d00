using System;
using System.Collections.Generic;
using Cyrivan.TreasureRevealerNs;
using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The treasure finder's screen: the revealer hands it the nearest targets it lights up, and
    /// the player's choice of one (Select, by its place in that list; SelectAimed, the one the view
    /// aims at) goes back to the revealer, which keeps it marked.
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

        /// <summary>
        /// Picks the target the view aims at: the one most in front of the camera; none behind it.
        /// </summary>
        public void SelectAimed()
        {
            Transform view = Camera.main.transform;
            int index = -1;
            float best = 0f;
            for (int i = 0; i < targets.Count; i++)
            {
                Transform target = targets[i].revealPoint.transf;
                if (target == null)
                {
                    continue;
                }
                float dot = Vector3.Dot(view.forward, (target.position - view.position).normalized);
                if (dot > best)
                {
                    best = dot;
                    index = i;
                }
            }
            Select(index);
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
