// Stand-in for the `Tweener` package's TweenAlpha: fades the alpha of the UI graphic on its
// GameObject from `from` to `to`.
using UnityEngine;

namespace TweenerLib
{
    public class TweenAlpha : Tween
    {
        public float from = 1f;
        public float to;

        protected override void Sample(float factor)
        {
            var graphic = GetComponent<UnityEngine.UI.Graphic>();
            if (graphic == null)
                return;
            var color = graphic.color;
            color.a = Mathf.Lerp(from, to, factor);
            graphic.color = color;
        }
    }
}
