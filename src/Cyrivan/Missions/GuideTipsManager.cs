/*
 * Tracks guide tips in three lists: showingTips (displayed), hiddenTips (suspended) and tipsBook
 * (finished tips kept as a record). CreateTip builds a tip. Showing one dispatches a
 * "PlayerGuideImage" message that carries a callback for storing the UI's remove action. Each
 * Update moves tips between the lists by polling CheckHide, CheckCancel and CheckShow. The
 * long-press cut/dig tip appears the first time a "ChopTree" or "DigStone" message arrives, after
 * which both subscriptions are dropped. Serialize and Deserialize save and reload the lists as
 * type, content and category triples.
 */
using System;
using System.IO;
using Cyrivan.ModuleNs;
using Cyrivan.ScenarioNs;
using Cyrivan.ArchiveNs;
using System.Collections.Generic;
using Cyrivan.UISystemNs;
using Cyrivan.MessageSystem;
using Cyrivan.HomeNs;
using RensaTia;
namespace Cyrivan.Missions
{
    /// <summary>
    /// Lists the modules required alongside this one. Tip subclasses call into Player, FarmModule
    /// and ScenarioModule.
    /// </summary>
    [ModuleRequire(typeof(ScenarioModule), typeof(Player), typeof(FarmModule), typeof(WallModule), typeof(SceneItemManager))]
    public class GuideTipsManager : ArchivableUpdatableModule<GuideTipsManager>
    {
        List<GuideTip> showingTips = new List<GuideTip>();
        List<GuideTip> hiddenTips = new List<GuideTip>();
        /// <summary>
        /// GetAllTips returns this list itself, so callers see later additions.
        /// </summary>
        List<GuideTip> tipsBook = new List<GuideTip>();

        /// <summary>
        /// While false, Update skips all polling, so tips neither hide, finish nor reappear.
        /// </summary>
        bool show = true;

        public GuideTipsManager()
        {
        }

        public List<GuideTip> GetAllTips()
        {
            return tipsBook;
        }

        /// <summary>
        /// True if a tip of this type is in any of the three lists, whether showing, hidden or
        /// finished.
        /// </summary>
        private bool HasShownTip(GuideTipsType tType)
        {
            foreach(var tip in showingTips)
            {
                if (tip.TipType == tType)
                {
                    return true;
                }
            }
            foreach (var tip in hiddenTips)
            {
                if (tip.TipType == tType)
                {
                    return true;
                }
            }
            foreach (var tip in tipsBook)
            {
                if (tip.TipType == tType)
                {
                    return true;
                }
            }

            return false;
        } 

        #region module implementation

        protected override void OnInit()
        {
            base.OnInit();
            // Lists are recreated on each init, so a restarted module starts empty.
            showingTips = new List<GuideTip>();
            hiddenTips = new List<GuideTip>();
            tipsBook = new List<GuideTip>();
            show = true;

            // Both gameplay messages lead to the same one-time tip.
            MessageManager.Instance.Subscribe("ChopTree", ShowLongPressCutDig);
            MessageManager.Instance.Subscribe("DigStone", ShowLongPressCutDig);
        }

        protected override void OnTerminate()
        {
            base.OnTerminate();

            // Only showing tips still have an image to take down; HideTip already removed the
            // image of each hidden tip.
            foreach (var tip in showingTips)
            {
                if (tip.removeAction != null)
                {
                    tip.removeAction();
                }
            }
            showingTips.Clear();
            hiddenTips.Clear();
            tipsBook.Clear();

            show = false;

            // Covers the case where neither message arrived, so the handlers are still subscribed.
            MessageManager.Instance.Unsubscribe("ChopTree", ShowLongPressCutDig);
            MessageManager.Instance.Unsubscribe("DigStone", ShowLongPressCutDig);
        }

        protected override void OnRelease()
        {
            base.OnRelease();
        }

        /// <summary>
        /// Unsubscribing inside the handler means the tip appears once, whichever message comes
        /// first.
        /// </summary>
        void ShowLongPressCutDig(object[] objs)
        {
            this.ShowGuidTip(GuideTipsType.LongPressCutDig, GuideTipsConstants.LongPressCutDig_ContentId, GuideTipsCategory.BasicOperation);
            MessageManager.Instance.Unsubscribe("ChopTree", ShowLongPressCutDig);
            MessageManager.Instance.Unsubscribe("DigStone", ShowLongPressCutDig);
        }

        #endregion

        /// <summary>
        /// Only pauses or resumes Update's polling; tips already on screen stay.
        /// </summary>
        public void EnableGuideTips(bool show)
        {
            this.show = show;
        }

        public void ShowGuidTip(GuideTipsType tType, int contentId, GuideTipsCategory category)
        {
            // A handler of the message can call removeaction with an Action. That Action is stored
            // as the tip's removeAction, which RemoveTip, HideTip and OnTerminate invoke.
            var newAction = CreateTip(tType, contentId, category);
            Action<Action> removeaction = delegate (Action act)
            {
                newAction.removeAction = act;
            };
            showingTips.Add(newAction);
            MessageManager.Instance.Dispatch("PlayerGuideImage", new object[] { contentId, removeaction }, DispatchType.IMME, 2.0f);
        }

        /// <summary>
        /// Finishing a tip takes its image down and drops it from showingTips. OnDestroy then lets
        /// the tip release subscriptions, and the tip is recorded in tipsBook so it is saved as
        /// done.
        /// </summary>
        public void RemoveTip(GuideTip gt)
        {
            if (gt.removeAction != null)
            {
                gt.removeAction.Invoke();
            }
            showingTips.Remove(gt);
            gt.OnDestroy();
            tipsBook.Add(gt);
        }

        /// <summary>
        /// Clearing removeAction keeps a stale action from being invoked again; ShowHiddenTip's
        /// dispatch supplies a new one.
        /// </summary>
        public void HideTip(GuideTip gt)
        {
            hiddenTips.Add(gt);
            if (gt.removeAction != null)
            {
                gt.removeAction.Invoke();
            }
            gt.removeAction = null;
            showingTips.Remove(gt);
        }

        /// <summary>
        /// Re-dispatches with the tip's own Content, so the same image returns with a fresh remove
        /// callback.
        /// </summary>
        public void ShowHiddenTip(GuideTip gt)
        {
            Action<Action> removeaction = delegate(Action act)
            {
                gt.removeAction = act;
            };

            showingTips.Add(gt);
            hiddenTips.Remove(gt);
            
            MessageManager.Instance.Dispatch("PlayerGuideImage", new object[] { gt.Content, removeaction }, DispatchType.IMME, 2.0f);
        }

        /// <summary>
        /// Maps a type to its subclass. DelayRemove and LongPressCutDig share the timed subclass.
        /// Any other type gets the base GuideTip, which never finishes, hides or reappears on its
        /// own.
        /// </summary>
        public GuideTip CreateTip(GuideTipsType tType, int contentId, GuideTipsCategory category)
        {
            if(tType == GuideTipsType.Move)
            {
                return new GuideTipMove(tType, contentId, category);
            }
            else if (tType == GuideTipsType.Jump)
            {
                return new GuideTipJump(tType, contentId, category);
            }
            else if (tType == GuideTipsType.Rush)
            {
                return new GuideTipRush(tType, contentId, category);
            }
            else if (tType == GuideTipsType.OpenMap)
            {
                return new GuideTipOpenMap(tType, contentId, category);
            }
            else if (tType == GuideTipsType.OpenBag)
            {
                return new GuideTipOpenBag(tType, contentId, category);
            }
            else if (tType == GuideTipsType.OpenTask)
            {
                return new GuideTipOpenTask(tType, contentId, category);
            }
            else if (tType == GuideTipsType.StartScan)
            {
                return new GuideTipStartScan(tType, contentId, category);
            }
            else if (tType == GuideTipsType.PutBlueprint)
            {
                return new GuideTipPutBlueprint(tType, contentId, category);
            }
            else if(tType == GuideTipsType.OperateWorkbench)
            {
                return new GuideTipOperateWorkbench(tType, contentId, category);
            }
            else if(tType == GuideTipsType.DelayRemove || tType == GuideTipsType.LongPressCutDig)
            {
                return new GuideTipDelayRemove(tType, contentId, category);
            }
            else if(tType == GuideTipsType.PickItem)
            {
                return new GuideTipPickItem(tType, contentId, category);
            }
            else if(tType == GuideTipsType.AttackRoll)
            {
                return new GuideTipAttackRoll(tType, contentId, category);
            }
            else if(tType == GuideTipsType.CutBackItem)
            {
                return new GuideTipCutBackItem(tType, contentId, category);
            }
            else if(tType == GuideTipsType.DungeonTravel)
            {
                return new GuideTipDungeonTravel(tType, contentId, category);
            }
            else 
            {
                return new GuideTip(tType, contentId, category);
            }
            
        }

        /// <summary>
        /// The loops run backwards because HideTip, RemoveTip and ShowHiddenTip remove the current
        /// element. Hides run before cancels, so a tip hidden this frame is not cancelled this
        /// frame. A tip shown again from hiddenTips is first checked for cancel on the next frame.
        /// </summary>
        protected override void Update()
        {
            if (show)
            {
                for (int i = showingTips.Count - 1; i >= 0; i--)
                {
                    if (showingTips[i].CheckHide())
                    {
                        this.HideTip(showingTips[i]);
                    }
                }

                for (int i = showingTips.Count - 1; i >= 0; i--)
                {
                    if (showingTips[i].CheckCancel())
                    {
                        this.RemoveTip(showingTips[i]);
                    }
                }

                for (int i = hiddenTips.Count - 1; i >= 0; i--)
                {
                    if (hiddenTips[i].CheckShow())
                    {
                        this.ShowHiddenTip(hiddenTips[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Layout: the version, then for showing, hidden and finished tips in that order, a count
        /// followed by type, content and category as three Int32 values. removeAction and subclass
        /// progress such as timers are not written.
        /// </summary>
        protected override void Serialize(BinaryWriter w)
        {
             w.Write (GuideTipsConstants.CurVersion);
             w.Write(showingTips.Count);
            foreach(var tip in showingTips)
            {
                w.Write((int)tip.TipType);
                w.Write(tip.Content);
                w.Write((int)tip.Category);
            }
            w.Write(hiddenTips.Count);
            foreach (var tip in hiddenTips)
            {
                w.Write((int)tip.TipType);
                w.Write(tip.Content);
                w.Write((int)tip.Category);
            }
            w.Write(tipsBook.Count);
            foreach (var tip in tipsBook)
            {
                w.Write((int)tip.TipType);
                w.Write(tip.Content);
                w.Write((int)tip.Category);
            }
        }

        protected override void Deserialize (BinaryReader r)
        {
            // Reading the version keeps the stream aligned with Serialize.
            int version = r.ReadInt32 ();
            showingTips.Clear();
            hiddenTips.Clear();
            tipsBook.Clear();
            int count = r.ReadInt32();
            for (int i = 0; i < count; ++i)
            {
                int temptType = r.ReadInt32();
                int tempcontent = r.ReadInt32();
                int tempCategory = r.ReadInt32();
                // Saved showing tips are created and dispatched again.
                ShowGuidTip((GuideTipsType)temptType, tempcontent, (GuideTipsCategory)tempCategory);
            }
            count = r.ReadInt32();
            for (int i = 0; i < count; ++i)
            {
                int temptType = r.ReadInt32();
                int tempcontent = r.ReadInt32();
                int tempCategory = r.ReadInt32();
                // Saved hidden tips also go through ShowGuidTip, so after loading they sit in
                // showingTips with an image dispatched. The next Update hides them again if
                // CheckHide still holds.
                ShowGuidTip((GuideTipsType)temptType, tempcontent, (GuideTipsCategory)tempCategory);
            }
            count = r.ReadInt32();
            for (int i = 0; i < count; ++i)
            {
                int temptType = r.ReadInt32();
                int tempcontent = r.ReadInt32();
                int tempCategory = r.ReadInt32();
                // Finished tips are recreated only for the record, with no image dispatched.
                tipsBook.Add(this.CreateTip((GuideTipsType)temptType, tempcontent, (GuideTipsCategory)tempCategory));
            }
            // If the cut/dig tip was saved in any list, OnInit's subscriptions are dropped so the
            // tip is not shown again.
            if (HasShownTip(GuideTipsType.LongPressCutDig))
            {
                MessageManager.Instance.Unsubscribe("ChopTree", ShowLongPressCutDig);
                MessageManager.Instance.Unsubscribe("DigStone", ShowLongPressCutDig);
            }
        }

    }
}
