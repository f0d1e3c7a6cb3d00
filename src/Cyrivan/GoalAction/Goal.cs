/*
 * Defines a timed goal and a factory that builds it. A goal is active in the half-open window from
 * start to end. Do is called repeatedly and reports Running, Success or Failure. An Order goal
 * first transfers the actor to the scene named in args[0], then walks it to the point parsed from
 * args 1 to 3. Any other type plays the animation named in args[0]. The factory rejects argument
 * lists too short for the type, which Do's indexing relies on.
 */
using System;
using System.Globalization;
using Cyrivan.ACT;
using Cyrivan.ActorNs;
using Fenbemex;
using UnityEngine;

namespace Cyrivan.GoalAction
{
    /// <summary>
    /// Something an actor is to do between two game times (its AI asks for it): an Order goes to
    /// a place (args: scene, x, y, z), a usable plays an animation there (args: animation).
    /// </summary>
    public class Goal
    {
        const float ArriveRadius = 0.5f;

        public GoalType type;
        public string groupName;
        public GameDateTime start;
        public GameDateTime end;
        public string[] args;

        public bool InTime(GameDateTime now)
        {
            // Half-open window: a goal ending at 18:00 is already out of time at exactly 18:00.
            return now >= start && now < end;
        }

        public GoalState Do(Actor actor)
        {
            if (type == GoalType.Order)
            {
                // The coordinates are parsed on every call with the invariant culture, so "1.5"
                // reads as 1.5 in every locale; text that is not a number throws FormatException.
                Vector3 pos = new Vector3(Parse(1), Parse(2), Parse(3));
                if (args[0] != actor.SceneName)
                {
                    // The transfer keeps the current facing. A transfer that starts returns
                    // Success at once, which makes GoalMgr.DoGoal drop the goal. A refused
                    // transfer returns Running so it is tried again.
                    return actor.TryDoAction(ACType.Transfer, ACTransferPara.Construct(args[0], pos, actor.gameRot.eulerAngles)) ? GoalState.Success : GoalState.Running;
                }
                Vector3 delta = pos - actor.gamePos;
                // Height is ignored and arrival is measured on the ground plane. A target 0.3 to
                // the side and 2 above counts as arrived.
                delta.y = 0f;
                if (delta.magnitude <= ArriveRadius)
                {
                    return GoalState.Success;
                }
                // A move already running is left alone. Otherwise a walk starts with 0.5 and 0.25
                // as its first two distance parameters, and a refused move is Failure.
                if (!actor.IsActionRunning(ACType.Move) && !actor.TryDoAction(ACType.Move, ACTMovePosPara.Construct(pos, MoveMode.Walk, ArriveRadius, ArriveRadius * 0.5f, 0f)))
                {
                    return GoalState.Failure;
                }
                return GoalState.Running;
            }
            // Non-Order goals stay Running while any animation runs and never report Success, so
            // GoalMgr keeps them until their time passes.
            if (actor.IsActionRunning(ACType.Animation))
            {
                return GoalState.Running;
            }
            return actor.TryDoAction(ACType.Animation, ACTAnimationPara.Construct(args[0])) ? GoalState.Running : GoalState.Failure;
        }

        float Parse(int i)
        {
            return float.Parse(args[i], CultureInfo.InvariantCulture);
        }
    }

    public static class GoalFactory
    {
        public static Goal Create(GoalType type, string groupName, GameDateTime start, GameDateTime end, object[] args)
        {
            string[] text = new string[args == null ? 0 : args.Length];
            for (int i = 0; i < text.Length; i++)
            {
                // Each argument becomes invariant-culture text, so 1.5f becomes "1.5" everywhere;
                // a null argument becomes an empty string.
                text[i] = Convert.ToString(args[i], CultureInfo.InvariantCulture);
            }
            return CreateFromMissionEditor(type, groupName, start, end, text);
        }

        /// <summary>
        /// Null when the args don't fit the goal's type.
        /// </summary>
        public static Goal CreateFromMissionEditor(GoalType type, string groupName, GameDateTime start, GameDateTime end, string[] args)
        {
            // An Order needs four args (scene, x, y, z) and other types need one. A shorter or
            // null list gives null.
            if (args == null || args.Length < (type == GoalType.Order ? 4 : 1))
            {
                return null;
            }
            return new Goal { type = type, groupName = groupName, start = start, end = end, args = args };
        }
    }
}
