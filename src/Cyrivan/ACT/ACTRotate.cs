/*
 * Turns the actor toward a direction or a tracked transform. Renew chooses the mode, and OnUpdate
 * keeps turning until Face reports the actor is facing it.
 */
using UnityEngine;

namespace Cyrivan.ACT
{
    /// <summary>
    /// Turning to a direction or to a target, at once or at the turning speed; done once facing it.
    /// </summary>
    public class ACTRotate : ACTAction
    {
        const float TurnSpeed = 360f;

        private Vector3 dir;
        private Transform target;
        private bool immediately;

        protected override bool OnStart(ACTPara para)
        {
            return Renew(para);
        }

        public override bool Renew(ACTPara para)
        {
            ACTRotateDirPara dirPara = para as ACTRotateDirPara;
            ACTRotateTarPara tarPara = para as ACTRotateTarPara;
            if (dirPara != null)
            {
                dir = dirPara.dir;
                // A direction para drops any tracked target.
                target = null;
                immediately = dirPara.immediately;
                return true;
            }
            // A target para with a null transform is refused, and the actor keeps its previous
            // state.
            if (tarPara != null && tarPara.target != null)
            {
                target = tarPara.target;
                immediately = tarPara.immediately;
                return true;
            }
            return false;
        }

        protected override ACTResult OnUpdate()
        {
            if (target != null)
            {
                // Recomputed every frame, so a moving target stays followed.
                dir = target.position - actor.gamePos;
            }
            // Immediate mode passes 360 each call; otherwise 360 × deltaTime, which is 6 degrees
            // at 60 fps.
            return Face(dir, immediately ? 360f : TurnSpeed * Time.deltaTime) ? ACTResult.Success : ACTResult.Running;
        }
    }
}
