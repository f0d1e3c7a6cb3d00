/*
 * Holds one action object per ACType and the list of types now running. Level, InAir, Beside and
 * Stops encode the rules for which actions may coexist. CanDoAction checks them against the
 * running list, and Run stops whatever cannot run beside the new action before starting it. Update
 * ticks every running action and ends those that finish. Start, interrupt and end are raised as
 * events carrying the type as an int.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Cyrivan.ActorNs;

namespace Cyrivan.ACT
{
    /// <summary>
    /// Runs an actor's actions. Each ACType sits on a level: overlays (turning, a bubble, holding
    /// in both hands) run beside anything below the forced level; locomotion (idle, moving) gives
    /// way to anything; in-air actions (jump, jet pack) run beside locomotion; an action of a
    /// higher level stops those of lower levels; forced reactions (stun, knock-back) and death
    /// let nothing of their level or below start. Events carry the ACType as an int.
    /// </summary>
    public class ACTMgr
    {
        /// <summary>
        /// Ordered so that a higher number outranks a lower one in Stops and CanDoAction.
        /// </summary>
        const int Overlay = 0;
        const int Locomotion = 1;
        const int Normal = 2;
        const int Forced = 3;
        const int Dead = 4;

        private Actor actor;

        /// <summary>
        /// Types never passed to Add stay null, and TryDoAction and DoAction return false for them.
        /// </summary>
        private ACTAction[] actions = new ACTAction[(int)ACType.Max];

        /// <summary>
        /// Type ints in start order; Update, StopAll and the rules all read this list.
        /// </summary>
        private List<int> running = new List<int>();

        public event Action<int> OnActionStart;

        public event Action<int> OnActionInterrupt;

        public event Action<int> OnActionEnd;

        public ACTMgr(Actor actor)
        {
            this.actor = actor;
            Add(ACType.Move, new ACTMove());
            Add(ACType.Rotate, new ACTRotate());
            Add(ACType.Animation, new ACTAnimation());
            // Death gets its own ACTAnimation instance, bound to its own type, separate from
            // Animation's.
            Add(ACType.Death, new ACTAnimation());
            Add(ACType.Jump, new ACTJump());
            Add(ACType.Jetpack, new ACTJetpack());
            Add(ACType.Dodge, new ACTDodge());
            Add(ACType.Sit, new ACTSit());
            Add(ACType.Transfer, new ACTTransfer());
            Add(ACType.Repulse, new ACTRepulse());
            Add(ACType.Bubble, new ACTBubble());
            Add(ACType.Stun, new ACTBool("Stun"));
            Add(ACType.Hold, new ACTBool("Hold"));
            // Each of these types gets a separate ACTCastSkill, so two of them keep separate
            // state.
            foreach (ACType type in new[] { ACType.CastSkill, ACType.Attack, ACType.Planting, ACType.Drilling, ACType.Cutree, ACType.DigStone, ACType.Shoot })
            {
                Add(type, new ACTCastSkill());
            }
        }

        void Add(ACType type, ACTAction action)
        {
            action.Bind(actor, type);
            actions[(int)type] = action;
        }

        static int Level(ACType type)
        {
            switch (type)
            {
                case ACType.Rotate:
                case ACType.Bubble:
                case ACType.Hold:
                    return Overlay;
                case ACType.Idle:
                case ACType.Move:
                case ACType.Leisure:
                    return Locomotion;
                case ACType.Stun:
                case ACType.KnockDown:
                case ACType.Hit:
                case ACType.Repulse:
                case ACType.ForceMove:
                    return Forced;
                case ACType.Death:
                    return Dead;
                default:
                    return Normal;
            }
        }

        static bool InAir(ACType type)
        {
            return type == ACType.Jump || type == ACType.Jetpack;
        }

        /// <summary>
        /// Symmetric: Jump beside Move is true, but Jump beside Dodge is false, since both are
        /// Normal.
        /// </summary>
        static bool Beside(ACType a, ACType b)
        {
            return Level(a) == Overlay || Level(b) == Overlay
                || (InAir(a) && Level(b) == Locomotion) || (InAir(b) && Level(a) == Locomotion);
        }

        /// <summary>
        /// Not symmetric: higher stops lower, Move replaces Idle or Move, and Jetpack stops Jump
        /// but Jump does not stop Jetpack.
        /// </summary>
        static bool Stops(ACType a, ACType b)
        {
            return Level(a) > Level(b) || (Level(a) == Locomotion && Level(b) == Locomotion) || (a == ACType.Jetpack && b == ACType.Jump);
        }

        public T GetAction<T>(ACType type) where T : ACTAction
        {
            return actions[(int)type] as T;
        }

        /// <summary>
        /// Example: with Stun (Forced) running, Dodge (Normal) fails the first test because 2 &lt;=
        /// 3. Death passes because 4 &gt; 3 and Stops is true. With Dodge running, Jump fails
        /// because it is not beside Dodge and 2 &gt; 2 is false.
        /// </summary>
        public bool CanDoAction(ACType type)
        {
            foreach (int i in running)
            {
                ACType r = (ACType)i;
                if (r == type)
                {
                    // The same type is skipped, so re-requesting a running action is judged only
                    // against the others.
                    continue;
                }
                if (Level(r) >= Forced && Level(type) <= Level(r))
                {
                    return false;
                }
                if (!Beside(type, r) && !Stops(type, r))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Starts the action if nothing running forbids it; one already running is asked to take
        /// the new para.
        /// </summary>
        public bool TryDoAction(ACType type, ACTPara para)
        {
            ACTAction action = actions[(int)type];
            if (action == null || !CanDoAction(type))
            {
                return false;
            }
            if (running.Contains((int)type))
            {
                // A running action keeps running and only takes the new para; it is not restarted.
                return action.Renew(para);
            }
            return Run(type, para);
        }

        /// <summary>
        /// Starts the action over, stopping whatever runs that it can't run beside.
        /// </summary>
        public bool DoAction(ACType type, ACTPara para)
        {
            if (actions[(int)type] == null)
            {
                return false;
            }
            // Skips CanDoAction. If the type was running, it is interrupted (with
            // OnActionInterrupt) before starting again.
            StopAction(type);
            return Run(type, para);
        }

        bool Run(ACType type, ACTPara para)
        {
            // Walks backwards and rechecks the index, because one StopAction runs End and event
            // handlers that may remove further entries.
            for (int i = running.Count - 1; i >= 0; --i)
            {
                if (i < running.Count && !Beside(type, (ACType)running[i]))
                {
                    StopAction((ACType)running[i]);
                }
            }
            // If Start refuses, the actions stopped above stay stopped and nothing is added or
            // raised.
            if (!actions[(int)type].Start(para))
            {
                return false;
            }
            running.Add((int)type);
            if (OnActionStart != null)
            {
                OnActionStart((int)type);
            }
            return true;
        }

        public bool StopAction(ACType type)
        {
            if (!running.Remove((int)type))
            {
                return false;
            }
            // End(true) means interrupted; Update ends finished actions with End(false).
            actions[(int)type].End(true);
            if (OnActionInterrupt != null)
            {
                OnActionInterrupt((int)type);
            }
            return true;
        }

        public void StopAll()
        {
            // The same backward walk and index check as Run, for the same reason.
            for (int i = running.Count - 1; i >= 0; --i)
            {
                if (i < running.Count)
                {
                    StopAction((ACType)running[i]);
                }
            }
        }

        public bool HasActionRunning()
        {
            return running.Count > 0;
        }

        public bool IsActionRunning(ACType type)
        {
            return running.Contains((int)type);
        }

        public ReadOnlyCollection<int> GetRunningActions()
        {
            // A read-only view over the live list, so it changes as actions start and stop.
            return running.AsReadOnly();
        }

        public void Update()
        {
            // Iterates a snapshot, because an action's Update or an end handler may stop others;
            // the Contains check skips those already gone.
            foreach (int i in running.ToArray())
            {
                if (!running.Contains(i))
                {
                    continue;
                }
                // Remove inside the condition ensures End and OnActionEnd run only if the action
                // was still in the list.
                if (actions[i].Update() != ACTResult.Running && running.Remove(i))
                {
                    actions[i].End(false);
                    if (OnActionEnd != null)
                    {
                        OnActionEnd(i);
                    }
                }
            }
        }
    }
}
