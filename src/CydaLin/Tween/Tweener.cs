using UnityEngine;

namespace CydaLin.Tween
{
    /// <summary>
    /// Runs a time from 0 to 1 over duration seconds and hands it to the tweens bound to it on
    /// this GameObject. Played Once, it stops at the end; enabled again, it starts over.
    /// </summary>
    public class Tweener : MonoBehaviour
    {
        public float duration = 1f;
        public WrapMode wrapMode = WrapMode.Once;
        public PlayMode playMode = PlayMode.Forward;

        private float time;

        void OnEnable()
        {
            if (time >= 1f)
                time = 0f;
        }

        void Update()
        {
            time = duration > 0f ? Mathf.Clamp01(time + Time.deltaTime / duration) : 1f;
            foreach (var tween in GetComponents<TweenMaterialColor>())
            {
                if (tween.tweener == this)
                    tween.OnTween(time);
            }
            if (time >= 1f && wrapMode == WrapMode.Once)
                enabled = false;
        }
    }
}
