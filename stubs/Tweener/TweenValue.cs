// Stand-in for the `Tweener` package's TweenValue: hands a value blended from `from` to `to` to a
// callback.
using System;
using UnityEngine;

namespace TweenerLib
{
    public class TweenValue : Tween
    {
        public float from;
        public float to = 1f;
        public Action<float> onValue;

        public static TweenValue Begin(GameObject go, float duration, float from, float to, Action<float> onValue)
        {
            return Set(Begin<TweenValue>(go, duration), from, to, onValue);
        }

        protected static T Set<T>(T tween, float from, float to, Action<float> onValue) where T : TweenValue
        {
            tween.from = from;
            tween.to = to;
            tween.onValue = onValue;
            tween.Sample(0f);
            return tween;
        }

        protected override void Sample(float factor)
        {
            if (onValue != null)
                onValue(Mathf.Lerp(from, to, factor));
        }
    }
}
