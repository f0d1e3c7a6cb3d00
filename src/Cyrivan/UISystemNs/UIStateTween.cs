using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// A screen's enter and exit animation: its tweens play forward when the screen comes and
    /// backward when it leaves. When the last one ends, the matching end handler runs once and is
    /// cleared.
    /// </summary>
    public class UIStateTween : MonoBehaviour
    {
        [Serializable]
        public class TweenConfig
        {
            public TweenerLib.Tween tween;
        }

        public List<TweenConfig> TweenCfgs = new List<TweenConfig>();

        public Action OnPushTweenEnd;
        public Action OnPopTweenEnd;

        private int playing;

        public void Play(bool pop)
        {
            playing = 0;
            foreach (TweenConfig cfg in TweenCfgs)
            {
                if (cfg.tween == null)
                {
                    continue;
                }
                playing++;
                cfg.tween.SetBegin(!pop);
                cfg.tween.onFinished = t => Finished(pop);
                cfg.tween.Play(!pop);
            }
            if (playing == 0)
            {
                playing = 1;
                Finished(pop);
            }
        }

        private void Finished(bool pop)
        {
            if (--playing > 0)
            {
                return;
            }
            Action end = pop ? OnPopTweenEnd : OnPushTweenEnd;
            if (pop)
            {
                OnPopTweenEnd = null;
            }
            else
            {
                OnPushTweenEnd = null;
            }
            if (end != null)
            {
                end();
            }
        }
    }
}
