/*
 * Defines guide tips. A base GuideTip holds type, content id, category and a UI remove action.
 * Subclasses decide when their tip is done, should be hidden, or may return. GuideTipsManager
 * polls CheckCancel and CheckHide on showing tips and CheckShow on hidden ones during Update while
 * tips are enabled. Timers and counters inside these checks therefore advance only while the tip
 * is in the matching list. Progress comes from polling the player's actions, the keyboard and the
 * scene, or from flags set by message and event subscriptions made in constructors. Two subclasses
 * drop their subscription in OnDestroy.
 */
using SkillSystem;
using System;
using Cyrivan.UISystemNs;
using Cyrivan.ActorNs;
using Cyrivan.ModuleNs;
using Cyrivan.HomeNs;
using Cyrivan.ScenarioNs;

namespace Cyrivan.Missions
{
    public class GuideTip
    {
        GuideTipsType m_type;
        int m_contentId;
        GuideTipsCategory m_category;
        /// <summary>
        /// Set through the callback sent with the PlayerGuideImage message; null before that and
        /// after HideTip.
        /// </summary>
        public Action removeAction;

        public GuideTip(GuideTipsType type, int content, GuideTipsCategory category)
        {
            this.m_type = type;
            this.m_contentId = content;
            this.m_category = category;
        }

        public GuideTipsType TipType
        {
            get { return m_type; }
            set { m_type = value; }
        }

        public int Content
        {
            get { return this.m_contentId; }
            set { this.m_contentId = value; }
        }

        public GuideTipsCategory Category
        {
            get { return this.m_category; }
            set { this.m_category = value; }
        }

        /// <summary>
        /// The base checks all return false, so a plain GuideTip stays in its list until RemoveTip
        /// is called on it.
        /// </summary>
        public virtual bool CheckCancel()
        {
            return false;
        }

        public virtual bool CheckHide()
        {
            return false;
        }

        public virtual bool CheckShow()
        {
			return false;
        }

        public virtual void OnDestroy()
        {

        }
    }
    /// <summary>
    /// Atk and roll
    /// </summary>
    public class GuideTipAttackRoll : GuideTip
    {
        bool hasAttack = false;
        bool hasRoll = false;
        float delayCounter = 0;
        /// <summary>
        /// Thresholds are seconds, compared against accumulated Time.deltaTime.
        /// </summary>
        int cancelThreshold = 20; 
        public GuideTipAttackRoll(GuideTipsType tipType, int contentId, GuideTipsCategory category)
            : base(tipType, contentId, category)
        {
        }

        public override bool CheckCancel()
        {
            if (base.CheckCancel())
            {
                return true;
            }

            // The timeout clock only runs while the UI is in the Play state. With a threshold of
            // 20, twenty seconds of play, not counting menus, finish the tip even if the player
            // never attacks or dodges.
            if (UIStateMgr.Instance.currentState.type == UIStateMgr.StateType.Play)
            {
                delayCounter += UnityEngine.Time.deltaTime;
                if (delayCounter >= cancelThreshold)
                {
                    return true;
                }
            }

            // Attack and dodge are latched separately, so they can happen in either order and on
            // different frames.
            if(!hasAttack && Module<Player>.Self.actor.IsActionRunning(ACT.ACType.Attack))
            {
                hasAttack = true;
            }
            if (!hasRoll && Module<Player>.Self.actor.IsActionRunning(ACT.ACType.Dodge))
            {
                hasRoll = true;
            }
            if(hasAttack && hasRoll)
            {
                return true;
            }
            return false;
        }
    }
    /// <summary>
    /// Cut back item
    /// </summary>
    public class GuideTipCutBackItem : GuideTip
    {
        bool didCutBackItem = false;
        float delayCounter = 0;
        /// <summary>
        /// Sixty seconds in the Play state end the tip even without a cut.
        /// </summary>
        int cancelThreshold = 60;
        public GuideTipCutBackItem(GuideTipsType tipType, int contentId, GuideTipsCategory category)
            : base(tipType, contentId, category)
        {
            Module<FarmModule>.Self.UnitRemoveEvent += new Action<UnitObjInfo>(OnCutBackItem);
        }

        /// <summary>
        /// Any unit removal reported by FarmModule sets the flag; the unit itself is not inspected.
        /// </summary>
        public void OnCutBackItem(UnitObjInfo unitObjInfo)
        {
            didCutBackItem = true;
        }

        public override bool CheckCancel()
        {
            if (base.CheckCancel())
            {
                return true;
            }

            if (UIStateMgr.Instance.currentState.type == UIStateMgr.StateType.Play)
            {
                delayCounter += UnityEngine.Time.deltaTime;
                if (delayCounter >= cancelThreshold)
                {
                    return true;
                }
            }
            return didCutBackItem;
        }
    }
    /// <summary>
    /// Long press cut or dig
    /// </summary>
    public class GuideTipDelayRemove : GuideTip
    {
        float delayCounter = 0;
        int cancelThreshold = 20;
        public GuideTipDelayRemove(GuideTipsType tipType, int contentId, GuideTipsCategory category)
            : base(tipType, contentId, category)
        {
        }
        
        /// <summary>
        /// This check is purely timed: the tip finishes after twenty seconds spent in the Play UI
        /// state.
        /// </summary>
        public override bool CheckCancel()
        {
            if (base.CheckCancel())
            {
                return true;
            }

            if (UIStateMgr.Instance.currentState.type == UIStateMgr.StateType.Play)
            {
                delayCounter += UnityEngine.Time.deltaTime;
                if (delayCounter >= cancelThreshold)
                {
                    return true;
                }
            }
            return false;
        }
    }
    /// <summary>
    /// travel my dungeon
    /// </summary>
    class GuideTipDungeonTravel : GuideTip
    {
        /// <summary>
        /// Set by the StartTpDungeonEntrence message; once true, the next cancel check finishes the
        /// tip.
        /// </summary>
        bool tryTpEntrance;
        public GuideTipDungeonTravel(GuideTipsType tipType, int contentId, GuideTipsCategory category)
            : base(tipType, contentId, category)
        {
            MessageSystem.MessageManager.Instance.Subscribe("StartTpDungeonEntrence", TpEntrance);
        }

        public void TpEntrance(object[] objs)
        {
            tryTpEntrance = true;
        }

        public override bool CheckCancel()
        {
            if (base.CheckCancel())
            {
                return true;
            }

            return tryTpEntrance;
        }

        /// <summary>
        /// Hidden outside the VoxelDungeon scenario and shown again inside it, so the tip follows
        /// the player in and out of that scenario.
        /// </summary>
        public override bool CheckHide()
        {
            if (Module<ScenarioModule>.Self.CurrentScenarioName != "VoxelDungeon")
            {
                return true;
            }
            return false;
        }

        public override bool CheckShow()
        {
            if (Module<ScenarioModule>.Self.CurrentScenarioName == "VoxelDungeon")
            {
                return true;
            }
            return false;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Drops the subscription the constructor made; RemoveTip calls this.
            MessageSystem.MessageManager.Instance.Unsubscribe("StartTpDungeonEntrence", TpEntrance);
        }
    }

    /// <summary>
    /// Jump
    /// </summary>
    class GuideTipJump : GuideTip
    {
        public GuideTipJump(GuideTipsType tipType, int contentId, GuideTipsCategory category)
            : base(tipType, contentId, category)
        {
        }

        public override bool CheckCancel()
        {
            if (base.CheckCancel())
            {
                return true;
            }
            // A single running jump finishes the tip.
            if (Module<Player>.Self.actor.IsActionRunning(ACT.ACType.Jump))
            {
                return true;
            }
            return false;
        }

        public override bool CheckHide()
        {
            // Hidden while the current scene config disables jumping. With no config, neither
            // check is true and the tip keeps its current list.
            if(Module<ScenarioModule>.Self.CurSceneCfg != null && Module<ScenarioModule>.Self.CurSceneCfg.JumpDisable)
            {
                return true;
            }
            return false;
        }

        public override bool CheckShow()
        {
            if (Module<ScenarioModule>.Self.CurSceneCfg != null && !Module<ScenarioModule>.Self.CurSceneCfg.JumpDisable)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Move
    /// </summary>
    public class GuideTipMove : GuideTip
    {
        int countValue = 0;
        int cancelThreshold = 8;
        public GuideTipMove(GuideTipsType tipType, int contentId, GuideTipsCategory category)
            : base(tipType, contentId, category)
        {
        }

        public override bool CheckCancel()
        {
            if (base.CheckCancel())
            {
                return true;
            }

            if(Module<Player>.Self.actor.IsActionRunning(ACT.ACType.Move))
            {
                // Counts polled frames with Move running, not seconds. The count must exceed 8, so
                // the ninth such frame, not necessarily consecutive, finishes the tip.
                countValue++;
                if(countValue > cancelThreshold)
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Open Bag
    /// </summary>
    class GuideTipOpenBag : GuideTip
    {
        public GuideTipOpenBag(GuideTipsType tipType, int contentId, GuideTipsCategory category)
            : base(tipType, contentId, category)
        {
        }

        public override bool CheckCancel()
        {
            if (base.CheckCancel())
            {
                return true;
            }

            if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.I) || UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.I))
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Open Map
    /// </summary>
    class GuideTipOpenMap : GuideTip
    {
        public GuideTipOpenMap(GuideTipsType tipType, int contentId, GuideTipsCategory category)
            : base(tipType, contentId, category)
        {
        }

        public override bool CheckCancel()
        {
            if (base.CheckCancel())
            {
                return true;
            }
            // Pressing or holding the M key finishes the tip.
            if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.M) || UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.M))
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Open Task
    /// </summary>
    class GuideTipOpenTask : GuideTip
    {
        public GuideTipOpenTask(GuideTipsType tipType, int contentId, GuideTipsCategory category)
            : base(tipType, contentId, category)
        {
        }

        public override bool CheckCancel()
        {
            if (base.CheckCancel())
            {
                return true;
            }
            // Pressing or holding the L key finishes the tip.
            if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.L) || UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.L))
            {
                return true;
            }
            return false;
        }
    }

    class GuideTipOperateWorkbench : GuideTip
    {
        bool HasOperateWorkbench = false;
        public GuideTipOperateWorkbench(GuideTipsType tipType, int contentId, GuideTipsCategory category)
            : base(tipType, contentId, category)
        {
            MessageSystem.MessageManager.Instance.Subscribe("AutomataMachine", OperateWorkbench);
        }

        public void OperateWorkbench(object[] param)
        {
            // Reads only the first message parameter, cast to int, and finishes the tip when it
            // equals 10001.
            if((int)param[0] == 10001)
            {
                HasOperateWorkbench = true;
            }
        }

        public override bool CheckCancel()
        {
            if (base.CheckCancel())
            {
                return true;
            }

            return HasOperateWorkbench;
        }

        /// <summary>
        /// It never hides and CheckShow is always true, so the tip stays in showingTips until it
        /// finishes.
        /// </summary>
        public override bool CheckHide()
        {
            return false;
        }

        public override bool CheckShow()
        {
            return true;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Drops the subscription the constructor made.
            MessageSystem.MessageManager.Instance.Unsubscribe("AutomataMachine", OperateWorkbench);
        }
    }

}
