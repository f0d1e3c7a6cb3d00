using System;

namespace Cyrivan.ACT
{
    /// <summary>
    /// One animation (a gesture, a death pose): triggered on the animator, over after AnimTime,
    /// or held until stopped. Its name stands for its animator state's tag.
    /// </summary>
    public class ACTAnimation : ACTAction
    {
        const float AnimTime = 1f;

        private ACTAnimationPara para;
        private float time;

        public bool IsAnimTag(string tag)
        {
            return para != null && para.animation == tag;
        }

        protected override bool OnStart(ACTPara p)
        {
            para = p as ACTAnimationPara;
            if (para == null || string.IsNullOrEmpty(para.animation))
            {
                return false;
            }
            time = 0f;
            actor.SetTrigger(para.animation);
            if (para.onStart != null)
            {
                para.onStart();
            }
            return true;
        }

        protected override ACTResult OnUpdate()
        {
            time += UnityEngine.Time.deltaTime;
            return para.hold || time < AnimTime ? ACTResult.Running : ACTResult.Success;
        }

        protected override void OnEnd()
        {
            actor.ResetTrigger(para.animation);
            Action onEnd = para.onEnd;
            if (onEnd != null)
            {
                onEnd();
            }
        }
    }
}
