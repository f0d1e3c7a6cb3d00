// Stand-in for WhiteCat's TweenYPosition: moves the local y from `from` to `to`.
using UnityEngine;

namespace WhiteCat.Tween
{
    public class TweenYPosition : TweenBase
    {
        public float from;
        public float to;

        public override void OnTween(float factor)
        {
            var position = transform.localPosition;
            position.y = Mathf.Lerp(from, to, factor);
            transform.localPosition = position;
        }
    }
}
