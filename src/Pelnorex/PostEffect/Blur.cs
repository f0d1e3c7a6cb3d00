/*
 * Blur stage of the post-effect chain that pushes radius, fade and an on/off flag into the shared
 * material. When enabled, it blits through that material step-1 times into temporary textures
 * downscaled by a power of two. Init registers named setters with PostEffectCtr so these values
 * can change at runtime.
 */
using UnityEngine;

namespace Pelnorex.PostEffect
{
    [System.Serializable]
	public class Blur : EffectBase
	{
        [Range(1, 6)]
        public int sampleNum = 4;//采样点个数，0：不采样，值越大，截取的图像区域越大
        [Range(1, 4)]
        public int step = 4;//迭代次数
		
		/// <summary>
		/// Keys passed to PostEffectCtr.SetBoolValue or SetFloatValue to reach this instance's
		/// fields.
		/// </summary>
		public const string Enable = "BlurEnable";
        public const string BlurRadius = "blurRadius";
        public const string Fade = "BlurFade";

        private RenderTexture renderBuffer;

        [Range(0, 1)]
        public float fade = 1;
        [Range(0, 1)]
        public float blurRadius = 0f;
        public override void Init()
        {
            PostEffectCtr.PostEffect.AddBoolAction(Enable, (o) => { enable = o; });
            PostEffectCtr.PostEffect.AddFloatAction(BlurRadius, (o) => { blurRadius = o; });
            PostEffectCtr.PostEffect.AddFloatAction(Fade, (o) => { fade = o; });
        }

        public override RenderTexture OnRender(Material mat, RenderTexture sourceTexture, RenderTexture destTexture)
        {
            mat.SetFloat("_BlurRadius", blurRadius);
            mat.SetFloat("_BlurFade", fade);
            // When disabled or at zero radius, the source is returned untouched with the shader
            // flag off.
            if (enable && blurRadius > 0)
            {
                mat.SetFloat("_BlurEnable", 1);
            }
            else
            {
                mat.SetFloat("_BlurEnable", 0);
                return sourceTexture;
            }
            // The shift is ceil(sampleNum * blurRadius): sampleNum 4 and blurRadius 0.3 give
            // ceil(1.2) = 2, so a 1920x1080 source renders at 480x270.
            int renderWidth = sourceTexture.width >> Mathf.CeilToInt(sampleNum * blurRadius);
            int renderHeight = sourceTexture.height >> Mathf.CeilToInt(sampleNum * blurRadius);
            renderBuffer = sourceTexture;
            // With step 4 there are 3 blits. The first reads the caller's source, which is never
            // released, and later temporaries are freed once replaced.
            for (int i = 0; i < step - 1; i++)
            {
                RenderTexture tempBuffer = RenderTexture.GetTemporary(renderWidth, renderHeight, 0, sourceTexture.format);
                // Render the vertical pass
                Graphics.Blit(renderBuffer, tempBuffer, mat);

                // Release the temporary primary render buffer
                if (i != 0)
                    RenderTexture.ReleaseTemporary(renderBuffer);

                // Update the current primary render buffer
                renderBuffer = tempBuffer;
            }

            if (step > 1)
                RenderTexture.ReleaseTemporary(renderBuffer);
            return renderBuffer;
        }
    }
}
