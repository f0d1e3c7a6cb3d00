/*
 * Moves the actor either along a direction or toward a point, chosen by the para type given to
 * Renew. Speed picks the speed from the move mode. OnUpdate steps the actor, feeds the animator's
 * Speed and reports success on arrival or when stick input stops.
 */
using Cyrivan.ActorNs;
using UnityEngine;

namespace Cyrivan.ACT
{
    /// <summary>
    /// Walking and running: along a direction (the stick's, renewed each frame) or to a point.
    /// The speed comes from the move mode and the actor's walk/run speeds.
    /// </summary>
    public class ACTMove : ACTAction
    {
        private Vector3 dir;
        private bool byInput;
        /// <summary>
        /// Set by each direction renew and cleared by each update, so stick movement ends on the
        /// first update after a frame with no renew.
        /// </summary>
        private bool renewed;
        private float speedRate;
        private ACTMovePosPara target;

        public MoveMode MoveMode { get; private set; }

        protected override bool OnStart(ACTPara para)
        {
            return Renew(para);
        }

        public override bool Renew(ACTPara para)
        {
            ACTMoveDirPara dirPara = para as ACTMoveDirPara;
            // Reset on every renew, so a direction para switches out of point mode.
            target = para as ACTMovePosPara;
            if (dirPara != null)
            {
                dir = dirPara.dir;
                byInput = dirPara.byInput;
                speedRate = dirPara.speedRate;
                MoveMode = dirPara.moveMode;
                renewed = true;
                return true;
            }
            if (target != null)
            {
                // A point para keeps the earlier dir and speedRate.
                MoveMode = target.moveMode;
                return true;
            }
            return false;
        }

        float Speed()
        {
            switch (MoveMode)
            {
                case MoveMode.Walk:
                    return actor.WalkSpeed;
                case MoveMode.Run:
                    return actor.RunSpeed;
                case MoveMode.FastRun:
                    return actor.FastRunSpeed;
                case MoveMode.Clamp:
                    // The rate is clamped to 0..1: 1.5 gives RunSpeed, 0.5 gives half of it.
                    return actor.RunSpeed * Mathf.Clamp01(speedRate);
                case MoveMode.Custom:
                    // Unclamped here, unlike Clamp: a rate of 2 doubles RunSpeed.
                    return target != null ? target.customSpeed : actor.RunSpeed * speedRate;
                default:
                    return 0f;
            }
        }

        protected override ACTResult OnUpdate()
        {
            float speed = Speed();
            if (target != null)
            {
                Vector3 delta = target.pos - actor.gamePos;
                delta.y = 0f;
                float distance = delta.magnitude;
                if (distance <= target.arriveRadius)
                {
                    return ACTResult.Success;
                }
                if (distance < target.slowdownRadius)
                {
                    // Linear slowdown: with slowdownRadius 2 and 1 unit left, the speed is halved.
                    speed *= distance / target.slowdownRadius;
                }
                Face(delta, 720f * Time.deltaTime);
                // Distance exceeds arriveRadius here; the Min keeps the final step from passing
                // the point.
                Move(delta / distance * Mathf.Min(speed * Time.deltaTime, distance));
            }
            else
            {
                if (byInput && !renewed)
                {
                    return ACTResult.Success;
                }
                renewed = false;
                Move(dir.normalized * speed * Time.deltaTime);
            }
            actor.SetFloat("Speed", speed);
            return ACTResult.Running;
        }

        protected override void OnEnd()
        {
            actor.SetFloat("Speed", 0f);
        }
    }
}
