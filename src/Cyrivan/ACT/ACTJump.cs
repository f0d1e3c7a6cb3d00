using UnityEngine;

namespace Cyrivan.ACT
{
    /// <summary>
    /// A jump: up at JumpSpeed and back down under Gravity to the height it left from.
    /// </summary>
    public class ACTJump : ACTAction
    {
        const float JumpSpeed = 5f;
        const float Gravity = 20f;

        private float time;

        protected override bool OnStart(ACTPara para)
        {
            time = 0f;
            actor.SetTrigger("Jump");
            return true;
        }

        protected override ACTResult OnUpdate()
        {
            float end = 2f * JumpSpeed / Gravity;
            float next = Mathf.Min(time + Time.deltaTime, end);
            Move(Vector3.up * (Height(next) - Height(time)));
            time = next;
            return time < end ? ACTResult.Running : ACTResult.Success;
        }

        static float Height(float t)
        {
            return JumpSpeed * t - 0.5f * Gravity * t * t;
        }
    }
}
