// Stand-in for the NGUI-style tween package the game imports as `Tweener` (its namespace is
// TweenerLib here, so that it does not hide WhiteCat's class Tweener): the base of the tweens.
// Each Update moves the factor between 0 and 1 by deltaTime / duration in the play direction;
// at the end the tween disables itself and calls onFinished.
using System;
using UnityEngine;

namespace TweenerLib
{
    public abstract class Tween : MonoBehaviour
    {
        public float duration = 1f;
        public bool ignoreTimeScale;
        public Action<Tween> onFinished;

        private float factor;
        private bool forward = true;

        /// <summary>
        /// Back to the start of a forward play.
        /// </summary>
        public void Reset()
        {
            SetBegin(true);
        }

        /// <summary>
        /// To the start of a play in the given direction: 0 forward, 1 backward.
        /// </summary>
        public void SetBegin(bool forward)
        {
            factor = forward ? 0f : 1f;
            Sample(factor);
        }

        public void Play(bool forward)
        {
            this.forward = forward;
            enabled = true;
        }

        void Update()
        {
            float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
            float step = duration > 0f ? delta / duration : 1f;
            factor = Mathf.Clamp01(factor + (forward ? step : -step));
            Sample(factor);
            if (forward ? factor < 1f : factor > 0f)
                return;
            enabled = false;
            if (onFinished != null)
                onFinished(this);
        }

        protected abstract void Sample(float factor);

        /// <summary>
        /// The tween of type T on go (added if there is none), started forward from its beginning.
        /// </summary>
        protected static T Begin<T>(GameObject go, float duration) where T : Tween
        {
            var tween = go.GetComponent<T>();
            if (tween == null)
                tween = go.AddComponent<T>();
            tween.duration = duration;
            tween.onFinished = null;
            tween.Reset();
            tween.Play(true);
            return tween;
        }
    }
}
