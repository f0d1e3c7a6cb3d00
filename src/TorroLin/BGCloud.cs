/*
 * Drives a background cloud material each frame. It eases a four-channel blend vector toward the
 * channel picked by cloudIndex, then pushes that blend, the alpha clip and a clamped fade into the
 * shader.
 */
using UnityEngine;
using TorroLin;

namespace TorroLin
{
    public class BGCloud : MonoBehaviour
    {
        public int cloudIndex;
        public float alphaClip;
        public float cloudFade;
        private Renderer cloudrenderer;
        /// <summary>
        /// Starts fully on the first channel, so any other starting index is reached by easing away
        /// from index 0's look.
        /// </summary>
        private Vector4 blendFactor = new Vector4(1.0f, 0.0f, 0.0f, 0.0f);
        public Color FarCloudColor1;
        public Color FarCloudColor2;

        private void Awake()
        {
            cloudrenderer = gameObject.GetComponent<Renderer>();
        }

        private void Update()
        {
            Vector4 targetFactor = Vector4.zero;
            // Wraps the index into 0 to 3; a negative index stays negative, matches no branch and
            // eases the blend toward all zeros.
            cloudIndex = cloudIndex % 4;
            if (cloudIndex == 0)
            {
                targetFactor = new Vector4(1.0f, 0.0f, 0.0f, 0.0f);
            }
            else if (cloudIndex == 1)
            {
                targetFactor = new Vector4(0.0f, 1.0f, 0.0f, 0.0f);
            }
            else if (cloudIndex == 2)
            {
                targetFactor = new Vector4(0.0f, 0.0f, 1.0f, 0.0f);
            }
            else if (cloudIndex == 3)
            {
                targetFactor = new Vector4(0.0f, 0.0f, 0.0f, 1.0f);
            }
            // Each frame closes 0.5% of the remaining gap, so a channel going from 1 to 0 is still
            // about 0.61 after 100 frames; the speed depends on frame rate.
            blendFactor = Vector4.Lerp(blendFactor, targetFactor, 0.005f);
            cloudrenderer.material.SetVector("_BlendFactor", blendFactor);
            cloudrenderer.material.SetFloat("_Clip", alphaClip);
            cloudrenderer.material.SetFloat("_Omega", Mathf.Clamp(cloudFade, 0.0f, 2.5f));
        }
    }
}
