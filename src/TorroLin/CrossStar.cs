/*
 * Animates a star sprite over its life. Each frame it samples the size, spin-rate and brightness
 * curves at the elapsed fraction of life and applies them to the scale, the rotation and the
 * material tint.
 */
using UnityEngine;
using TorroLin;

namespace TorroLin
{
    public class CrossStar : MonoBehaviour
    {
        public float size;
        public float life = 0.7f;
        public Renderer starrenderer;
        public AnimationCurve sizeCurve;
        public AnimationCurve rotCurve;
        public AnimationCurve brightnessCurve;
        public float fade = 1.0f;

        private float time;
        private static int tintColorID = -1;
        /// <summary>
        /// The tint ID is cached once for the whole class and stays -1 until some star calls Init.
        /// </summary>
        public void Init()
        {
            if (tintColorID < 0)
            {
                tintColorID = Shader.PropertyToID("_TintColor");
            }
            time = 0.0f;
        }

        private void Update()
        {
            // d reaches 1 after life seconds, but Update keeps running past that.
            float d = time / life;
            transform.localScale = size * sizeCurve.Evaluate(d) * Vector3.one;
            transform.Rotate(Vector3.forward, rotCurve.Evaluate(d) * Time.deltaTime, Space.Self);
            starrenderer.material.SetColor(tintColorID, brightnessCurve.Evaluate(d) * fade * Color.white);
            time += Time.deltaTime;
        }
    }
}
