// Stand-in for WhiteCat's TweenPosition: moves the position, local or world, from `from` to `to`.
using UnityEngine;

namespace WhiteCat.Tween
{
    public class TweenPosition : TweenBase
    {
        public Space space = Space.Self;
        public Vector3 from;
        public Vector3 to;

        public override void OnTween(float factor)
        {
            var position = Vector3.Lerp(from, to, factor);
            if (space == Space.World)
                transform.position = position;
            else
                transform.localPosition = position;
        }
    }
}
