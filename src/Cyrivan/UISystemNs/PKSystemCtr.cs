/*
 * Drives the PK screen: both names and levels, two HP bars, the remaining-time text and animated
 * banners at the start and end. Awake publishes the static instance and hides each banner by
 * making it transparent at three times its size. Start runs a countdown through 3, 2, 1 and fight,
 * then raises OnCountdownFinishedCB. Refresh runs every frame but does nothing until Init supplies
 * a rival; it reads HP percentages from the PKSystem context and the time last passed to
 * RefreshTime. Exit plays the banners for the finish type and then destroys this GameObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Cyrivan;
using Cyrivan.ActorNs;
using Cyrivan.ModuleNs;
using Cyrivan.PKSystemNs;
using Fenbemex;

namespace Cyrivan.UISystemNs
{
    public class PKSystemCtr : MonoBehaviour
    {
        /// <summary>
        /// Set by the latest Awake and not cleared in OnDestroy.
        /// </summary>
        private static PKSystemCtr mInstance;
        [SerializeField]
        private TMPro.TextMeshProUGUI playerName;
        [SerializeField]
        private TMPro.TextMeshProUGUI enemyName;
        [SerializeField]
        private TMPro.TextMeshProUGUI playerLvl;
        [SerializeField]
        private TMPro.TextMeshProUGUI enemyLvl;
        public UISlider selfHPBar;
        public UISlider enemyHPBar;
        public Image num3Text;
        public Image num2Text;
        public Image num1Text;
        public Image fightText;
        public TMPro.TextMeshProUGUI timeText;
        public TMPro.TextMeshProUGUI koText;
        public Image youWinText;
        public Image youLoseText;
        public Image youDrawText;
        public TMPro.TextMeshProUGUI timeOutText;
     
        /// <summary>
        /// Raised when the countdown coroutine ends, 0.7 s after the fight banner starts fading
        /// out.
        /// </summary>
        public Action OnCountdownFinishedCB;
        /// <summary>
        /// Raised from Refresh on each frame where the self HP bar value differs from the value it
        /// had on the previous Refresh.
        /// </summary>
        public Action OnPlayerHpChangeCB;

        /// <summary>
        /// Last value passed to RefreshTime; Refresh shows it as whole seconds.
        /// </summary>
        GameTimeSpan mRemainTime;

        Actor mRivalActor;

        /// <summary>
        /// Self HP bar value from the previous Refresh. It starts at 0, so the first Refresh with a
        /// non-zero HP raises OnPlayerHpChangeCB.
        /// </summary>
        float mCachePlayerHP;

        public static PKSystemCtr Instance
        {
            get {
                return mInstance;
            }
        }

        void Awake()
        {
            mInstance = this;
            playerName.text = Module<Player>.Self.ActorName;
            playerLvl.text = "Lv"+Module<Player>.Self.ActorLevel;
            // Each banner starts transparent at scale 3; the tweens in _GO and _Exit grow it to
            // scale 1 while fading it in, which gives the zoom effect.
            num1Text.color = Color.clear;
            num1Text.transform.localScale = Vector3.one * 3;
            num2Text.color = Color.clear;
            num2Text.transform.localScale = Vector3.one * 3;
            num3Text.color = Color.clear;
            num3Text.transform.localScale = Vector3.one * 3;
            fightText.color = Color.clear;
            fightText.transform.localScale = Vector3.one * 3;
            koText.color = Color.clear;
            koText.transform.localScale = Vector3.one * 3;
            youWinText.color = Color.clear;
            youWinText.transform.localScale = Vector3.one * 3;
            youLoseText.color = Color.clear;
            youLoseText.transform.localScale = Vector3.one * 3;
            youDrawText.color = Color.clear;
            youDrawText.transform.localScale = Vector3.one * 3;
            timeOutText.color = Color.clear;
            timeOutText.transform.localScale = Vector3.one * 3;
            var tempColor = timeOutText.color;
            tempColor.a = 0;
            timeOutText.color = tempColor;
        }
        void OnDestroy()
        {
            // Stops any countdown or exit coroutine still running on this component.
            StopAllCoroutines();
        }

        void Start()
        {
            StartCoroutine(_GO());
        }

        void Update()
        {
            Refresh();
        }

        /// <summary>
        /// Until this is called, Refresh returns early, so the bars and timer keep their scene
        /// values.
        /// </summary>
        public void Init(Actor rivalActor)
        {
            mRivalActor = rivalActor;
            enemyName.text = rivalActor.actorName;
            enemyLvl.text ="Lv"+ rivalActor.LevelValue;

        }

        /// <summary>
        /// The coroutine ends by destroying this GameObject, so the screen is gone once the banners
        /// finish.
        /// </summary>
        public void Exit(PKFinishTypeEnum type)
        {
           StartCoroutine( _Exit(type));
        }
      

        /// <summary>
        /// Only stores the time; the text changes on the next Refresh.
        /// </summary>
        public void RefreshTime(GameTimeSpan remainTime)
        {
            mRemainTime = remainTime;
        }

        void Refresh()
        {
            if (mRivalActor == null)
                return;
            selfHPBar.Value = Module<PKSystem>.Self.PKContext.CurrentSelfFactionHPPercentage;
            enemyHPBar.Value = Module<PKSystem>.Self.PKContext.CurrentRivalFactionHPPercentage;
            // F0 shows no decimals and rounds, so 12.6 seconds displays as 13.
            timeText.text = mRemainTime.TotalSeconds.ToString("F0");
            // Exact float comparison, so any change to the bar value, however small, counts.
            if (selfHPBar.Value!= mCachePlayerHP)
            {
                if (OnPlayerHpChangeCB != null)
                {
                    OnPlayerHpChangeCB();
                }
            }
            mCachePlayerHP = selfHPBar.Value;

        }

        /// <summary>
        /// For Victory, Fail and Draw, the KO text fades in and shrinks to scale 1 over one second.
        /// When its scale tween completes, the matching result banner runs the same three tweens.
        /// TimeOut plays only the time-out banner.
        /// </summary>
        IEnumerator _Exit(PKFinishTypeEnum type)
        {
            // Set by a scale tween's onComplete. WaitUntil polls it so the next banner starts only
            // after that tween ends. It is reset before the next banner reuses it.
            var isAnim = false;
            switch (type)
            {
                case PKFinishTypeEnum.Victory:       
                    Go.to(koText, 1, new GoTweenConfig().setEaseType(GoEaseType.CircInOut).colorProp("color", Color.white));
                    // With its 1.2 s delay, this fade-out starts 0.2 s after the fade-in ends and
                    // lasts one second.
                    Go.to(koText, 1, new GoTweenConfig().setDelay(1.2f).setEaseType(GoEaseType.CircInOut).colorProp("color", new Color(0,0,0,0)));
                    // Shrinks from the scale 3 set in Awake to 1 over the same second as the
                    // fade-in; its completion gates the result banner.
                    Go.to(koText.transform, 1, new GoTweenConfig().setEaseType(GoEaseType.CircInOut).scale(1).onComplete(tween =>
                    {
                        isAnim = true;
                    }));
                    yield return new WaitUntil(() => isAnim);
                    isAnim = false;
                    Go.to(youWinText, 1, new GoTweenConfig().setEaseType(GoEaseType.CircInOut).colorProp("color", Color.white));
                    Go.to(youWinText, 1, new GoTweenConfig().setDelay(1.2f).setEaseType(GoEaseType.CircInOut).colorProp("color", new Color(0, 0, 0, 0)));
                    Go.to(youWinText.transform, 1, new GoTweenConfig().setEaseType(GoEaseType.CircInOut).scale(1).onComplete(tween =>
                    {
                        isAnim = true;
                    }));
                    break;
                case PKFinishTypeEnum.Fail:
                    Go.to(koText, 1, new GoTweenConfig().setEaseType(GoEaseType.CircInOut).colorProp("color", Color.white));
                    Go.to(koText, 1, new GoTweenConfig().setDelay(1.2f).setEaseType(GoEaseType.CircInOut).colorProp("color", new Color(0, 0, 0, 0)));
                    Go.to(koText.transform, 1, new GoTweenConfig().setEaseType(GoEaseType.CircInOut).scale(1).onComplete(tween =>
                    {
                        isAnim = true;
                    }));
                    yield return new WaitUntil(() => isAnim);
                    isAnim = false;
                    Go.to(youLoseText, 1, new GoTweenConfig().setEaseType(GoEaseType.CircInOut).colorProp("color", Color.white));
                    Go.to(youLoseText, 1, new GoTweenConfig().setDelay(1.2f).setEaseType(GoEaseType.CircInOut).colorProp("color", new Color(0, 0, 0, 0)));
                    Go.to(youLoseText.transform, 1, new GoTweenConfig().setEaseType(GoEaseType.CircInOut).scale(1).onComplete(tween =>
                    {
                        isAnim = true;
                    }));
                    break;
                case PKFinishTypeEnum.Draw:
                    Go.to(koText, 1, new GoTweenConfig().setEaseType(GoEaseType.CircInOut).colorProp("color", Color.white));
                    Go.to(koText, 1, new GoTweenConfig().setDelay(1.2f).setEaseType(GoEaseType.CircInOut).colorProp("color", new Color(0, 0, 0, 0)));
                    Go.to(koText.transform, 1, new GoTweenConfig().setEaseType(GoEaseType.CircInOut).scale(1).onComplete(tween =>
                    {
                        isAnim = true;
                    }));
                    yield return new WaitUntil(() => isAnim);
                    isAnim = false;
                    Go.to(youDrawText, 1, new GoTweenConfig().setEaseType(GoEaseType.CircInOut).colorProp("color", Color.white));
                    Go.to(youDrawText, 1, new GoTweenConfig().setDelay(1.2f).setEaseType(GoEaseType.CircInOut).colorProp("color", new Color(0, 0, 0, 0)));
                    Go.to(youDrawText.transform, 1, new GoTweenConfig().setEaseType(GoEaseType.CircInOut).scale(1).onComplete(tween =>
                    {
                        isAnim = true;
                    }));
                    break;
                case PKFinishTypeEnum.TimeOut:
                    Go.to(timeOutText, 1, new GoTweenConfig().setEaseType(GoEaseType.CircInOut).colorProp("color", Color.white));
                    Go.to(timeOutText, 1, new GoTweenConfig().setDelay(1.2f).setEaseType(GoEaseType.CircInOut).colorProp("color", new Color(0, 0, 0, 0)));
                    Go.to(timeOutText.transform, 1, new GoTweenConfig().setEaseType(GoEaseType.CircInOut).scale(1).onComplete(tween =>
                    {
                        isAnim = true;
                    }));
                    yield return new WaitUntil(() => isAnim);
                    break;
            }
            
            // In the KO cases the result banner's tweens are not awaited, so destruction comes 1.2
            // s after they start. For TimeOut it comes 1.2 s after that banner's scale tween
            // completes.
            yield return new WaitForSeconds(1.2f);
            Destroy(gameObject);
        }

        /// <summary>
        /// After one second, each banner fades in and shrinks to scale 1 over 0.6 s. The loop waits
        /// for that, then starts a 0.4 s fade-out and shrink to 0.8 and waits 0.7 s before the next
        /// banner. Total time before the callback is 1 + 4 × (0.6 + 0.7) = 6.2 s.
        /// </summary>
        IEnumerator _GO()
        {
            yield return new WaitForSeconds(1.0f);
            Image[] texts = new Image[]{num3Text,num2Text,num1Text,fightText};
            var isAnim = false;
            foreach (var t in texts)
            {
                // The previous banner's fade-out tween also sets the flag true, so it must be
                // cleared before waiting on the next fade-in.
                isAnim = false;
                Go.to(t, 0.6f, new GoTweenConfig().setEaseType(GoEaseType.CircInOut).colorProp("color", Color.white));
                Go.to(t.transform, 0.6f, new GoTweenConfig().setEaseType(GoEaseType.CircInOut).scale(1).onComplete(tween =>
                {
                    isAnim = true;
                }));               
                yield return new WaitUntil(() => isAnim);

                Go.to(t, 0.4f, new GoTweenConfig().setEaseType(GoEaseType.CircInOut).colorProp("color", Color.clear));
                Go.to(t.transform, 0.4f, new GoTweenConfig().setEaseType(GoEaseType.CircInOut).scale(0.8f).onComplete(tween =>
                {
                   isAnim = true;
               }));              
                // Covers the 0.4 s fade-out and leaves a 0.3 s gap before the next banner.
                yield return new WaitForSeconds(0.7f);
            }

            if (OnCountdownFinishedCB != null)
            {
                OnCountdownFinishedCB();
            }
        }
    } 
}
