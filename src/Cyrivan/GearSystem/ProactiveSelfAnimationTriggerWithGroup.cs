/*
 * Plays the same open and close animations as its base class. While GearSystem reports this
 * trigger's groupID as already triggered, On and Close return before playing anything or changing
 * the times. The base class still flips triggerOn in that case.
 */
using UnityEngine;
using Cyrivan.ModuleNs;

namespace Cyrivan.GearSystem
{
    [Help(help = "当玩家面对该物体，并按下E键时触发（主动）。该项将可以在触发时播放自身的动画。[具有分组功能的限制]")]
    public class ProactiveSelfAnimationTriggerWithGroup : ProactiveSelfAnimationTrigger
    {
        protected override void On()
        {
            // The group check is repeated on every toggle, so the animation can resume once the
            // group no longer reports as triggered.
            if (Singleton<GearSystem>.Instance.CheckGroupTriggered(groupID))
                return;

            if (animator)
            {
                animator.Play(openAnimationName);
            }
            else if (animationCmpt)
            {
                animationCmpt.Play(openAnimationName);
            }
            ResetTime(closeAnimTime);
            Debug.Log("开:   " + name);
        }

        protected override void Close()
        {
            if (Singleton<GearSystem>.Instance.CheckGroupTriggered(groupID))
                return;

            if (animator)
            {
                animator.Play(closeAnimationName);
            }
            else if (animationCmpt)
            {
                animationCmpt.Play(closeAnimationName);
            }
            ResetTime(openAnimTime);
            Debug.Log("关:   " + name);
        }

        /// <summary>
        /// The base class's ResetTime is private, so this class keeps its own copy with the same
        /// rules.
        /// </summary>
        private void ResetTime(float time)
        {
            if (autoCalcAnimationTime)
            {
                delayTriggerTime = time;
            }
            if (autoCalcCoolDownTime)
            {
                coolDownTime = time;
            }
        }
    }
}
