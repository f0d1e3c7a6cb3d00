/*
 * Runs a seesaw that carries up to two riders. Begin ends any current riders, starts the new pair,
 * sets the working flag and enables the Tweener. While working, LateUpdate moves each rider to its
 * seat transform every frame and lengthens the Tweener's cycle duration over time. Reset shortens
 * the cycle again, and End releases the riders at their exit transforms. eventBegin and eventEnd
 * let other components react to the start and end.
 */
using System;
using UnityEngine;
using WhiteCat;
using WhiteCat.Tween;

namespace Cyrivan.DoodadNs
{
    [RequireComponent(typeof(Tweener))]
    public class Teeter : MonoBehaviour
    {
        [SerializeField]
        [Range(0, 1)]
        [Tooltip("跷跷板一次循环时间每秒增长值")]
        float damp = 0.5f;

        [Tooltip("跷跷板一次循环的最大时间")]
        [SerializeField]
        [Range(0.5f, 10.0f)]
        float maxDuration = 5.0f;

        [Tooltip("玩家按键后跷跷板一次循环的时间")]
        [SerializeField]
        [Range(0.5f, 10.0f)]
        float resetDuration = 1.0f;

        [SerializeField]
        [Tooltip("左边角色下跷跷板的位置和旋转")]
        Transform leftEndPosRot;

        [SerializeField]
        [Tooltip("右边角色下跷跷板的位置和旋转")]
        Transform rightEndPosRot;

        [SerializeField]
        [Tooltip("左边角色下跷跷板的位置和旋转")]
        Transform leftPosRot;

        [SerializeField]
        [Tooltip("右边角色下跷跷板的位置和旋转")]
        Transform rightPosRot;

        /// <summary>
        /// Either rider may be null; every call on a rider checks for null first.
        /// </summary>
        ITeeterer leftTeeterer;
        ITeeterer rightTeeterer;

        bool working;
        /// <summary>
        /// Assigned in Start, so Begin and Reset must not run before Start.
        /// </summary>
        Tweener tweener;

        public bool Working
        {
            get
            {
                return working;
            }
        }

        public event Action eventBegin;
        public event Action eventEnd;

        void BeginCur()
        {
            if (leftTeeterer != null)
                leftTeeterer.Begin();
            if (rightTeeterer != null)
                rightTeeterer.Begin();
        }

        /// <summary>
        /// Re-enables the tweener only while working, so a finished cycle starts again until End
        /// clears the flag.
        /// </summary>
        public void OnTweenEnd()
        {
            StartWork();
        }

        void StartWork()
        {
            if (working)
                tweener.enabled = true;
        }

        void Start()
        {
            tweener = GetComponent<Tweener>();
        }

        /// <summary>
        /// Runs after Update, so the seat positions are read after this frame's tween has moved
        /// them.
        /// </summary>
        void LateUpdate()
        {
            if (working)
            {
                UpdatePosRot();
                UpdateTweenerDuration();
            }
        }

        /// <summary>
        /// Duration grows by damp per second and is capped at maxDuration. With damp 0.5 and a
        /// duration of 1, it is 3 after four seconds and stops at 5 after eight seconds.
        /// </summary>
        void UpdateTweenerDuration()
        {
            tweener.duration += damp * Time.deltaTime;
            if (tweener.duration > maxDuration)
                tweener.duration = maxDuration;
        }

        void UpdatePosRot()
        {
            if (leftTeeterer != null)
                leftTeeterer.UpdatePosRot(leftPosRot.position, leftPosRot.rotation);
            if (rightTeeterer != null)
                rightTeeterer.UpdatePosRot(rightPosRot.position, rightPosRot.rotation);
        }

        /// <summary>
        /// Each rider is released at its exit transform and then cleared, so it is never ended
        /// twice.
        /// </summary>
        void EndCur()
        {
            if (leftTeeterer != null)
            {
                leftTeeterer.End(leftEndPosRot.position, leftEndPosRot.rotation);
                leftTeeterer = null;
            }
            if (rightTeeterer != null)
            {
                rightTeeterer.End(rightEndPosRot.position, rightEndPosRot.rotation);
                rightTeeterer = null;
            }
        }

        /// <summary>
        /// The old pair is always ended before the new pair is stored and begun, so calling Begin
        /// while working hands over cleanly.
        /// </summary>
        void Set(ITeeterer leftTeeterer, ITeeterer rightTeeterer)
        {
            EndCur();
            this.leftTeeterer = leftTeeterer;
            this.rightTeeterer = rightTeeterer;
            BeginCur();
        }

        public void Begin(ITeeterer leftTeeterer, ITeeterer rightTeeterer)
        {
            Set(leftTeeterer, rightTeeterer);
            working = true;
            StartWork();
            if (eventBegin != null)
                eventBegin();
        }

        /// <summary>
        /// The flag is cleared before the riders are released, so LateUpdate stops placing them
        /// from the next frame.
        /// </summary>
        public void End()
        {
            working = false;
            Set(null, null);
            if (eventEnd != null)
                eventEnd();
        }

        /// <summary>
        /// Sets the cycle duration back to resetDuration, after which LateUpdate lengthens it
        /// again.
        /// </summary>
        public void Reset()
        {
            tweener.duration = resetDuration;
        }

        public ITeeterer GetLeft()
        {
            return leftTeeterer;
        }

        public ITeeterer GetRight()
        {
            return rightTeeterer;
        }
    }
}
