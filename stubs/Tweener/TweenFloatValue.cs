// Stand-in for the `Tweener` package's TweenFloatValue: a TweenValue that by default runs on
// unscaled time.
using System;
using UnityEngine;

namespace TweenerLib
{
    public class TweenFloatValue : TweenValue
    {
        public static TweenFloatValue Begin(GameObject go, float duration, float from, float to, Action<float> onValue, bool ignoreTimeScale = true)
        {
            var tween = Set(Begin<TweenFloatValue>(go, duration), from, to, onValue);
            tween.ignoreTimeScale = ignoreTimeScale;
            return tween;
        }
    }
}
