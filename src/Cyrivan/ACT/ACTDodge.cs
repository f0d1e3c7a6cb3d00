/*
 * Rolls the actor at a fixed speed along one direction for a fixed time. OnStart picks the
 * direction, turns to it at once and fires the Roll trigger, and OnUpdate moves in clamped steps
 * until the full time has passed.
 */
using UnityEngine;

namespace Cyrivan.ACT
{
    /// <summary>
    /// A roll along a direction: RollSpeed for RollTime, facing the way it rolls.
    /// </summary>
    public class ACTDodge : ACTAction
    {
        const float RollSpeed = 8f;
        const float RollTime = 0.5f;

        private Vector3 dir;
        private float time;

        protected override bool OnStart(ACTPara para)
        {
            ACTDodgePara p = para as ACTDodgePara;
            // Falls back to the actor's facing when there is no dodge para or its direction is
            // zero.
            dir = p != null && p.dir != Vector3.zero ? p.dir.normalized : actor.Forward;
            time = 0f;
            // 360 is the same angle ACTRotate passes for an immediate turn.
            Face(dir, 360f);
            actor.SetTrigger("Roll");
            return true;
        }

        protected override ACTResult OnUpdate()
        {
            // The last step is clamped, so the roll always covers exactly 8 × 0.5 = 4 units: at
            // time 0.48 with a frame of 0.033, it moves only 0.02 s worth.
            float step = Mathf.Min(Time.deltaTime, RollTime - time);
            Move(dir * RollSpeed * step);
            time += step;
            return time < RollTime ? ACTResult.Running : ACTResult.Success;
        }
    }
}
