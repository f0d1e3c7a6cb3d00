/*
 * Keeps a row of buff icons in step with the player actor's buff list, checked once per frame.
 * FreshBuff splits the live list into buffs already shown and new ones. It destroys the icons of
 * shown buffs that are no longer live. It then instantiates a BuffElement from the prefab under
 * the parent for each new buff. curBuffList and the elements dictionary are updated together.
 */
using System;
using System.Collections.Generic;
using Cyrivan;
using UnityEngine;
using UnityEngine.UI;

namespace Cyrivan.UISystemNs
{
    public class BuffDisplay : MonoBehaviour
    {
        [SerializeField]
        GameObject prefab;
        [SerializeField]
        GameObject parent;
        /// <summary>
        /// Scratch list, refilled each frame with live buffs that have no icon yet.
        /// </summary>
        List<Cyrivan.BuffNs.BuffItem> newBuffList = new List<BuffNs.BuffItem>();
        List<Cyrivan.BuffNs.BuffItem> curBuffList = new List<BuffNs.BuffItem>();
        /// <summary>
        /// Scratch list of live buffs that already have an icon; a shown buff missing from it has
        /// ended.
        /// </summary>
        List<Cyrivan.BuffNs.BuffItem> compareList = new List<BuffNs.BuffItem>();

        /// <summary>
        /// Maps each shown buff to its icon so the icon can be destroyed when the buff leaves the
        /// live list.
        /// </summary>
        Dictionary<Cyrivan.BuffNs.BuffItem, BuffElement> elements = new Dictionary<BuffNs.BuffItem, BuffElement>();

        void Update()
        {
            FreshBuff();
        }

        /// <summary>
        /// 检测是否有新buff
        /// </summary>
        void FreshBuff()
        {
            // Both scratch lists are reused across frames, so they must be emptied before each
            // comparison.
            newBuffList.Clear();
            compareList.Clear();
            List<Cyrivan.BuffNs.BuffItem> temp = Cyrivan.ModuleNs.Module<Player>.Self.actor.buff.list;
            for (int i = 0; i < temp.Count; i++)
            {
                if (!curBuffList.Contains(temp[i]))
                {
                    newBuffList.Add(temp[i]);
                }
                else
                {
                    compareList.Add(temp[i]);
                }
            }
            for (int i = 0; i < curBuffList.Count; i++)
            {
                if (!compareList.Contains(curBuffList[i]))
                {
                    Destroy(elements[curBuffList[i]].gameObject);
                    elements.Remove(curBuffList[i]);
                    curBuffList.RemoveAt(i);
                }
            }
            // New buffs join the shown list only after the removal pass, so that pass looks only
            // at buffs shown before this frame.
            curBuffList.AddRange(newBuffList);
            for (int i = 0; i < newBuffList.Count; i++)
            {
                var element = GameUtils.AddChild(parent, prefab).GetComponent<BuffElement>();
                element.SetIcon(UIUtils.GetSpriteByPath(newBuffList[i].icon));
                elements.Add(newBuffList[i], element);
            }
        }
    }
}
