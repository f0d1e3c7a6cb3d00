/*
 * Shows a popup of received items in rows of groupCount icons, then flies the icons to a target
 * world position and closes. AddReceiveItem creates the prefab and stores the target. ShowReceive
 * blocks input and saves and clears the EventSystem selection, then builds the list through the
 * base class, which calls InstantieListObj for each item. Once the last icon is filled,
 * ReceiveTween runs after showDuration seconds and sends every icon to the target. TryEnd then
 * plays the panel tween backwards, and after finalDuration seconds End restores input and the
 * selection and raises EndShow.
 */
using Cyrivan.InputSolutionNs;
using Cyrivan.ItemSystem;
using Cyrivan.ModuleNs;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WhiteCat.Tween;
using UnityEngine.EventSystems;

namespace Cyrivan.UISystemNs
{
    public class ReceiveItemViewer : UIAsyncLoadDynamic<IdCount>
    {
        public event Action EndShow;

        [SerializeField]
        [Range(0, 10)]
        int groupCount = 5;
        [SerializeField]
        [Range(0, 10)]
        int showDuration = 2;

        [SerializeField]
        [Range(0, 1)]
        float finalDuration = 0.4f;

        Vector3 targetWorldPos;

        [SerializeField]
        GameObject groupPrefab;
        [SerializeField]
        Transform groupParent;

        [SerializeField]
        Transform finalParent;

        [SerializeField]
        Tweener finalTween;

        List<GameObject> groups = new List<GameObject>();

        /// <summary>
        /// The same instance is passed to AddDisable and RemoverDisable, so input is blocked from
        /// ShowReceive until End.
        /// </summary>
        BoolTrue logic = new BoolTrue();
        GameObject lastSelect;
        GameObject lastSetSelect;

        public static ReceiveItemViewer AddReceiveItem(Transform parent, Vector3 targetWorldPos)
        {
            var obj = GameUtils.AddChildToTransform(parent, "Prefabs/ReceiveItemViewer", false);
            (obj.transform as RectTransform).sizeDelta = Vector2.zero;
            var insA = obj.GetComponent<ReceiveItemViewer>();
            insA.targetWorldPos = targetWorldPos;
            return insA;
        }

        public void ShowReceive(IEnumerable<ItemObject> objs)
        {
            List<IdCount> infos = new List<IdCount>();
            foreach (var o in objs)
            {
                infos.Add(new IdCount(o.ItemDataId, o.Number));
            }
            ShowReceive(infos);
        }

        public void ShowReceive(IEnumerable<IdCount> infos)
        {
            Module<InputSolutionModule>.Self.AddDisable(logic);
            // Both the current selection and the first selection are saved here so End can restore
            // them once the popup closes.
            lastSelect = EventSystem.current.currentSelectedGameObject;
            lastSetSelect = EventSystem.current.firstSelectedGameObject;
            EventSystem.current.firstSelectedGameObject = null;
            EventSystem.current.SetSelectedGameObject(null);
            var list = new List<IdCount>(infos);
            FreshList(list);
            // With no items InstantieListObj never reaches the last index, so ReceiveTween would
            // never run; the popup is closed directly instead.
            if (list.Count == 0)
                TryEnd();
        }
        public override void FreshList(List<IdCount> infos)
        {
            for (int i = 0; i < groups.Count; i++)
            {
                Destroy(groups[i]);
            }
            // Sets the base class's parent to a fresh group so the first icons are placed in it.
            CreateAndSetGroup();
            base.FreshList(infos);
        }

        void CreateAndSetGroup()
        {
            var obj = GameUtils.AddChildToTransform(groupParent, groupPrefab, false);
            groups.Add(obj);
            parent = obj.transform;
        }

        protected override void InstantieListObj(int index, GameObject obj)
        {
            // Example with groupCount 5: indices 0–4 fill the first group, index 5 opens a second
            // group, and index 10 opens a third.
            if (index % groupCount == 0 && index > 0)
            {
                CreateAndSetGroup();
            }

            listObjs[index].GetComponent<ReceiveItemIcon>().SetInfo(infos[index].count, UIUtils.GetSpriteByPath(Module<ItemDataMgr>.Self.GetIconPath(infos[index].id)));
            // The show timer starts only once the final item has been filled in.
            if (index == infos.Count - 1)
            {
                Singleton<TaskRunner>.Self.RunDelayTask(showDuration, true, ReceiveTween);
            }
        }

        void ReceiveTween()
        {
            for (int i = 0; i < listObjs.Count; i++)
            {
                // Moving the icons under finalParent takes them out of the groups.
                listObjs[i].transform.SetParent(finalParent);
                listObjs[i].GetComponent<ReceiveItemIcon>().FinalTween(targetWorldPos, finalDuration);
            }
            TryEnd();
        }

        void TryEnd()
        {
            Singleton<TaskRunner>.Self.RunDelayTask(finalDuration, true, End);
            // Setting isForward to false plays the panel tween in reverse over the same
            // finalDuration that End waits for.
            finalTween.duration = finalDuration;
            finalTween.isForward = false;
            finalTween.enabled = true;
        }

        void End()
        {
            // Undoes what ShowReceive did, in the same order: input first, then the EventSystem
            // selection.
            Module<InputSolutionModule>.Self.RemoverDisable(logic);
            EventSystem.current.firstSelectedGameObject = lastSetSelect;
            EventSystem.current.SetSelectedGameObject(lastSelect);
            if (EndShow != null)
                EndShow();
        }
    }
}
