// Stand-in for the `Tweener` package's TweenLocalPosition: moves the local position from `from`
// to `to`.
using UnityEngine;

namespace TweenerLib
{
    public class TweenLocalPosition : Tween
    {
        public Vector3 from;
        public Vector3 to;

        protected override void Sample(float factor)
        {
            transform.localPosition = Vector3.Lerp(from, to, factor);
        }
    }
}
