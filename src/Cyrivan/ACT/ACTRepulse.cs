using UnityEngine;

namespace Cyrivan.ACT
{
    /// <summary>
    /// Thrown by a hit or a death: flies at its velocity under Gravity, lands back at the height it
    /// left from, and lasts at least minTime.
    /// </summary>
    public class ACTRepulse : ACTAction
    {
        const float Gravity = 20f;

        private Vector3 velocity;
        private float minTime;
        private float height;
        private float time;

        protected override bool OnStart(ACTPara para)
        {
            ACTRepulsePara p = para as ACTRepulsePara;
            if (p == null)
            {
                return false;
            }
            velocity = p.initVelocity;
            minTime = p.minTime;
            height = 0f;
            time = 0f;
            actor.SetTrigger(string.IsNullOrEmpty(p.animation) ? "Hit" : p.animation);
            return true;
        }

        protected override ACTResult OnUpdate()
        {
            float dt = Time.deltaTime;
            time += dt;
            Vector3 delta = velocity * dt;
            velocity.y -= Gravity * dt;
            if (height + delta.y <= 0f && velocity.y < 0f)
            {
                delta.y = -height;
                velocity = Vector3.zero;
            }
            height += delta.y;
            Move(delta);
            return velocity == Vector3.zero && time >= minTime ? ACTResult.Success : ACTResult.Running;
        }
    }
}
