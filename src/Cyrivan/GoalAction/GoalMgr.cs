/*
 * Holds one actor's goals in insertion order, at most one per group name. A caller picks a goal
 * with GetGoal and drives it with DoGoal each tick; Success removes it. Every time check reads
 * TimeManager's current game time. The list is saved as type, group, start and end ticks and args,
 * and rebuilt on load through the same factory.
 */
using System.Collections.Generic;
using System.IO;
using Cyrivan.ActorNs;
using Cyrivan.ModuleNs;
using Fenbemex;

namespace Cyrivan.GoalAction
{
    /// <summary>
    /// An actor's goals. A new goal replaces one of its group; the goal asked for is the first in
    /// its time; a goal done is dropped, and a new day drops those whose time is past.
    /// </summary>
    public class GoalMgr
    {
        private Actor actor;

        private List<Goal> goals = new List<Goal>();

        public GoalMgr(Actor actor)
        {
            this.actor = actor;
        }

        static GameDateTime Now
        {
            get { return Module<TimeManager>.Self.DateTime; }
        }

        public void AddGoal(Goal goal)
        {
            if (goal == null)
            {
                return;
            }
            // Adding a goal for group "work" removes any earlier "work" goal, even one still in
            // its time, and appends the new goal at the end.
            goals.RemoveAll(g => g.groupName == goal.groupName);
            goals.Add(goal);
        }

        public Goal GetGoal()
        {
            GameDateTime now = Now;
            // Returns the first in-time goal in list order, so an earlier-added group wins over a
            // later one whose window also covers now; null when none is in time.
            return goals.Find(g => g.InTime(now));
        }

        public bool IsNeed(Goal goal)
        {
            // Contains matches the instance, so a goal that was removed, or replaced within its
            // group, is no longer needed even while its time lasts.
            return goal != null && goals.Contains(goal) && goal.InTime(Now);
        }

        public GoalState DoGoal(Goal goal, bool force)
        {
            // force skips both the list check and the time check, so a goal that is not in the
            // list can still be run; its Success then removes nothing.
            if (!force && !IsNeed(goal))
            {
                return GoalState.Failure;
            }
            GoalState state = goal.Do(actor);
            if (state == GoalState.Success)
            {
                goals.Remove(goal);
            }
            return state;
        }

        public void OnNewDay()
        {
            GameDateTime now = Now;
            // end <= now mirrors InTime's exclusive end, so it drops exactly the goals that can no
            // longer be in time.
            goals.RemoveAll(g => g.end <= now);
        }

        public void Serialize(BinaryWriter w)
        {
            w.Write(goals.Count);
            foreach (Goal g in goals)
            {
                w.Write((int)g.type);
                // A null group is saved as an empty string and comes back as an empty-string
                // group.
                w.Write(g.groupName ?? string.Empty);
                w.Write(g.start.Ticks);
                w.Write(g.end.Ticks);
                w.Write(g.args.Length);
                foreach (string a in g.args)
                {
                    w.Write(a);
                }
            }
        }

        public void Deserialize(BinaryReader r)
        {
            goals.Clear();
            int count = r.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                GoalType type = (GoalType)r.ReadInt32();
                string group = r.ReadString();
                GameDateTime start = new GameDateTime(r.ReadInt64());
                GameDateTime end = new GameDateTime(r.ReadInt64());
                string[] args = new string[r.ReadInt32()];
                for (int j = 0; j < args.Length; j++)
                {
                    args[j] = r.ReadString();
                }
                // Rebuilt goals go through AddGoal, so any the factory rejects are skipped, and of
                // two with the same group only the later one is kept.
                AddGoal(GoalFactory.CreateFromMissionEditor(type, group, start, end, args));
            }
        }
    }
}
