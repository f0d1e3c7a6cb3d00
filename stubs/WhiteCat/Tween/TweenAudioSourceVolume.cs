// Stand-in for WhiteCat's TweenAudioSourceVolume: fades the AudioSource on its GameObject.
using UnityEngine;

namespace WhiteCat.Tween
{
    public class TweenAudioSourceVolume : TweenBase
    {
        public float from;
        public float to = 1f;

        public override void OnTween(float factor)
        {
            var source = GetComponent<AudioSource>();
            if (source != null)
                source.volume = Mathf.Lerp(from, to, factor);
        }
    }
}
