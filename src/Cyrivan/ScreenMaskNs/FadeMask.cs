using System;
using UnityEngine;

namespace Cyrivan.ScreenMaskNs
{
    /// <summary>
    /// The full-screen mask that hides scene changes: FadeIn covers the screen over a time after a
    /// delay and holds it (FadeKeep), FadeOut uncovers it and ends in Max. Every state change is
    /// announced; the handler on screen (the mask UI) gets the tips and the alpha. It runs in real
    /// time, so a paused game still fades.
    /// </summary>
    public class FadeMask : Singleton<FadeMask>, ISingleton, IUpdatabele
    {
        public event Action<FadeState> StateChangedEvent;

        IFadeMaskHandler handler;
        float delay;
        float duration;
        float timer;
        bool autoFadeOut;

        public FadeState CurState { get; private set; }

        /// <summary>
        /// What the caller of the last FadeIn handed in, so listeners can tell their own fade.
        /// </summary>
        public object UserData { get; private set; }

        public void Init()
        {
            CurState = FadeState.Max;
            Singleton<UpdateMgr>.Instance.Register(this);
        }

        public void SetHandler(IFadeMaskHandler handler)
        {
            this.handler = handler;
        }

        public void FadeIn(float delay, float duration, string tips = null, bool autoFadeOut = false, int curveIndex = -1, object userData = null)
        {
            UserData = userData;
            this.autoFadeOut = autoFadeOut;
            Begin(FadeState.WaitFadeIn, delay, duration, tips, curveIndex);
        }

        public void FadeOut(float delay, float duration, string tips = null, int curveIndex = -1)
        {
            autoFadeOut = false;
            Begin(FadeState.WaitFadeOut, delay, duration, tips, curveIndex);
        }

        void Begin(FadeState wait, float delay, float duration, string tips, int curveIndex)
        {
            // A stopped runner clears UpdateMgr (a game ended and another started in the same
            // process), so each fade registers the mask again, once.
            Singleton<UpdateMgr>.Instance.Unregister(this);
            Singleton<UpdateMgr>.Instance.Register(this);
            this.delay = delay;
            this.duration = duration;
            if (handler != null)
            {
                handler.SetInfo(tips, curveIndex);
            }
            ChangeState(wait);
        }

        void ChangeState(FadeState state)
        {
            timer = 0f;
            CurState = state;
            if (StateChangedEvent != null)
            {
                StateChangedEvent(state);
            }
        }

        public void Update()
        {
            if (CurState == FadeState.Max || CurState == FadeState.FadeKeep)
            {
                return;
            }
            timer += Time.unscaledDeltaTime;
            switch (CurState)
            {
                case FadeState.WaitFadeIn:
                case FadeState.WaitFadeOut:
                    if (timer >= delay)
                    {
                        ChangeState(CurState == FadeState.WaitFadeIn ? FadeState.FadeIn : FadeState.FadeOut);
                    }
                    break;
                case FadeState.FadeIn:
                    SetAlpha(timer);
                    if (timer >= duration)
                    {
                        ChangeState(FadeState.FadeKeep);
                        if (autoFadeOut)
                        {
                            FadeOut(0f, duration);
                        }
                    }
                    break;
                case FadeState.FadeOut:
                    SetAlpha(duration - timer);
                    if (timer >= duration)
                    {
                        ChangeState(FadeState.Max);
                    }
                    break;
            }
        }

        void SetAlpha(float time)
        {
            if (handler != null)
            {
                handler.UpdateMaskAlpha(duration > 0f ? Mathf.Clamp01(time / duration) : (CurState == FadeState.FadeIn ? 1f : 0f));
            }
        }
    }
}
