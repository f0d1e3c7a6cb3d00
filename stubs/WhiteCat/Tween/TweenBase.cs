// Stand-in for WhiteCat's tween base (WhiteCat.Tween): a component that the Tweener on the same
// GameObject drives with its eased progress.
using UnityEngine;

namespace WhiteCat.Tween
{
    public abstract class TweenBase : MonoBehaviour
    {
        public abstract void OnTween(float factor);
    }
}
