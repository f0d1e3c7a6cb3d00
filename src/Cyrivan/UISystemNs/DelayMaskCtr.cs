/*
 * Drives a screen fade overlay. On Start it finds the child text and CanvasGroup and registers
 * itself with FadeMask as its handler. SetInfo stores the tip text and a curve choice.
 * UpdateMaskAlpha then maps a progress factor to alpha, using the chosen curve or a smoothstep
 * fallback, and deactivates the overlay object whenever alpha reaches zero.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;
using RootMotion.FinalIK;
using Cyrivan.ScreenMaskNs;

namespace Cyrivan.UISystemNs
{
    public class DelayMaskCtr : MonoBehaviour, IFadeMaskHandler
    {
        [SerializeField]
        AnimationCurve[] curveList;

        /// <summary>
        /// The default of -1 selects the smoothstep fallback in GetAlpha, and so does any index
        /// outside curveList.
        /// </summary>
        int curveIndex = -1;

        TMPro.TextMeshProUGUI tipsText;
        CanvasGroup canvasGroup;

        void Start()
        {
            tipsText = gameObject.GetComponentInChildren<TMPro.TextMeshProUGUI>(true);
            canvasGroup = gameObject.GetComponentInChildren<CanvasGroup>(true);
            Singleton<FadeMask>.Instance.SetHandler(this);
        }

        void IFadeMaskHandler.SetInfo(string tips, int curveIndex)
        {
            this.curveIndex = curveIndex;
            if (!string.IsNullOrEmpty(tips))
            {
                tipsText.text = tips;
            }
            else
            {
                tipsText.text = string.Empty;
            }
        }
        void IFadeMaskHandler.UpdateMaskAlpha(float factor)
        {
            // Curves can return values outside 0..1, so the result is clamped again before it is
            // used.
            float alpha = Mathf.Clamp01(GetAlpha(factor));

             canvasGroup.alpha = alpha;
            // At zero alpha the overlay object is deactivated so it is no longer drawn; the
            // activeSelf checks avoid redundant SetActive calls.
            if (alpha < Mathf.Epsilon)
            {
                if (canvasGroup.gameObject.activeSelf)
                {
                    canvasGroup.gameObject.SetActive(false);
                }
            }
            else
            {
                if (!canvasGroup.gameObject.activeSelf)
                {
                    canvasGroup.gameObject.SetActive(true);
                }
            }
        }
        float GetAlpha(float factor)
        {
            factor = Mathf.Clamp01(factor);
            if (curveIndex < 0 || curveList == null || curveIndex >= curveList.Length)
            {
                // Fallback curve 3t²−2t³: a factor of 0.5 gives 0.5 and a factor of 0.25 gives
                // 0.15625.
                return Mathf.SmoothStep(0f, 1f, factor);
            }
            return curveList[curveIndex].Evaluate(factor);
        }
    }
}
