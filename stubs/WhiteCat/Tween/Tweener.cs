// Stand-in for WhiteCat's Tweener (WhiteCat.Tween): each Update moves normalizedTime between 0 and
// 1 by deltaTime / duration and hands the eased value to the tweens on its GameObject; at the end
// it disables itself.
using System;
using UnityEngine;

namespace WhiteCat.Tween
{
    public class Tweener : MonoBehaviour
    {
        public float duration = 1f;

        /// <summary>
        /// Forward plays towards 1, else towards 0.
        /// </summary>
        public bool isForward = true;

        public PlayMode playMode = PlayMode.Forward;

        public Interpolator interpolator = new Interpolator();

        /// <summary>
        /// Raised after the tweener reached 1 while playing forward and disabled itself.
        /// </summary>
        public event Action onForwardToEnding;

        private float time;

        public float normalizedTime
        {
            get { return time; }
            set
            {
                time = Mathf.Clamp01(value);
                Apply();
            }
        }

        /// <summary>
        /// Enabled again at the end it plays towards, it starts over from the other end.
        /// </summary>
        void OnEnable()
        {
            if (playMode == PlayMode.Forward && (isForward ? time >= 1f : time <= 0f))
                time = isForward ? 0f : 1f;
        }

        void Update()
        {
            bool back = playMode == PlayMode.RecoverAndEnd || !isForward;
            float step = duration > 0f ? Time.deltaTime / duration : 1f;
            normalizedTime = time + (back ? -step : step);
            if (back ? time > 0f : time < 1f)
                return;
            enabled = false;
            if (!back && onForwardToEnding != null)
                onForwardToEnding();
        }

        private void Apply()
        {
            float factor = interpolator.Evaluate(time);
            foreach (var tween in GetComponents<TweenBase>())
            {
                if (tween.enabled)
                    tween.OnTween(factor);
            }
        }
    }
}
