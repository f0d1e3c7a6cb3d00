/*
 * Grayscale stage that only sets shader parameters on the shared material and passes the source on
 * unchanged, so its effect appears in the final blit.
 */
using UnityEngine;

namespace Pelnorex.PostEffect
{
    [System.Serializable]
    public class GrayScale : EffectBase
    {
        /// <summary>
        /// Sent to the shader as _LuminosityAmount; PostEffectTest sweeps it between 0 and 1.
        /// </summary>
        [SerializeField, Range(0.0f, 1.0f)]
        private float saturation = 0;
        [SerializeField, Range(0.0f, 1.0f)]
        private float brightness = 0;

        public const string Enable = "GrayScaleEnable";
        public const string Saturation = "GrayScaleSaturation";
        public const string Brightness = "GrayScaleBrightness";

        public override void Init()
        {
            PostEffectCtr.PostEffect.AddBoolAction(Enable, (o) => { enable = o; });
            PostEffectCtr.PostEffect.AddFloatAction(Saturation, (o) => { saturation = o; });
            PostEffectCtr.PostEffect.AddFloatAction(Brightness, (o) => { brightness = o; });
        }

        public override RenderTexture OnRender(Material mat, RenderTexture source, RenderTexture destTexture)
        {
            // The flag is written on every render, so a SetBoolValue change shows on the next
            // frame.
            if (enable)
                mat.SetFloat("_GrayScaleEnable", 1);
            else
                mat.SetFloat("_GrayScaleEnable", 0);
            mat.SetFloat("_LuminosityAmount", saturation);
            mat.SetFloat("_Brightness", brightness);
            return source;
        }
    }
}
