/*
 * Plays an open or a close animation on this object each time the trigger toggles. It uses an
 * Animator found in the children if there is one, and otherwise a legacy Animation. With the auto
 * flags set, Start reads the two clip lengths. ResetTime then copies one length into
 * delayTriggerTime, coolDownTime or both, so the timing matches the clip that plays next: after On
 * it loads the close length, after Close the open length.
 */
using UnityEngine;
using Cyrivan.ModuleNs;

namespace Cyrivan.GearSystem
{
    /// <summary>
    /// 主动交互动作触发器（给自己）【需要填写动画】
    /// </summary>
    [Help(help = "当玩家面对该物体，并按下E键时触发（主动）。该项将可以在触发时播放自身的动画。")]
    public class ProactiveSelfAnimationTrigger : ProactiveSelfActionTrigger
    {
        /// <summary>
        /// 开启动画名
        /// </summary>
        public string openAnimationName = "Open";

        /// <summary>
        /// 关闭动画名
        /// </summary>
        public string closeAnimationName = "Close";

        /// <summary>
        /// CD是否是动画时间
        /// </summary>
        public bool autoCalcCoolDownTime = false;

        /// <summary>
        /// 延时响应时间是否是动画时间
        /// </summary>
        public bool autoCalcAnimationTime = false;

        /// <summary>
        /// Clip lengths in seconds. They stay 0 when no clip with the name is found or neither auto
        /// flag is set.
        /// </summary>
        protected float openAnimTime = 0;
        protected float closeAnimTime = 0;

        protected Animator animator;
        protected Animation animationCmpt;

        protected override void Start()
        {
            base.Start();

            animator = GetComponentInChildren<Animator>();
            animationCmpt = GetComponentInChildren<Animation>();
            // Lengths are read only here, and with both flags false the times set in the inspector
            // are never changed.
            if (autoCalcAnimationTime || autoCalcCoolDownTime)
            {
                // An Animator takes priority, and a legacy Animation is used only when there is no
                // Animator.
                if (animator)
                {                    
                    // All clips of the controller are listed. A clip not found here keeps a length of 0.
                    AnimationClip[] clips = animator.runtimeAnimatorController ? animator.runtimeAnimatorController.animationClips : new AnimationClip[0];
                    for (int i = 0; i < clips.Length; i++)
                    {
                        // Names are compared exactly. Because of the else-if, a clip whose name
                        // matches both fields sets only openAnimTime.
                        if (clips[i].name == openAnimationName)
                        {
                            openAnimTime = clips[i].length;
                        }
                        else if (clips[i].name == closeAnimationName)
                        {
                            closeAnimTime = clips[i].length;
                        }
                    }
                }
                else if (animationCmpt)
                {
                    AnimationClip openClip = animationCmpt.GetClip(openAnimationName);
                    if (openClip)
                    {
                        openAnimTime = openClip.length;
                    }
                    AnimationClip closeClip = animationCmpt.GetClip(closeAnimationName);
                    if (closeClip)
                    {
                        closeAnimTime = closeClip.length;
                    }
                }
                // The first toggle is On, so the open length is loaded first. Example: with an
                // open clip of 1.5 s, a close clip of 0.8 s and autoCalcCoolDownTime set,
                // coolDownTime is 1.5 before the first use, 0.8 after opening and 1.5 again after
                // closing.
                ResetTime(openAnimTime);
            }
        }

        //开
        protected override void On()
        {
            if (animator)
            {
                animator.Play(openAnimationName);
            }
            else if (animationCmpt)
            {
                animationCmpt.Play(openAnimationName);
            }
            // Loads the close clip's length, because the next toggle plays Close.
            ResetTime(closeAnimTime);
            Debug.Log("开:   " + name);
        }

        //关
        protected override void Close()
        {
            if (animator)
            {
                animator.Play(closeAnimationName);
            }
            else if (animationCmpt)
            {
                animationCmpt.Play(closeAnimationName);
            }
            // Loads the open clip's length, because the next toggle plays On.
            ResetTime(openAnimTime);
            Debug.Log("关:   " + name);
        }

        /// <summary>
        /// Changes only the fields whose auto flag is set.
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
