/*
 * Base for serializable themes that carry a name and weight and act on an Executor. Shared helpers
 * sample a gradient or curve by sun height, optionally mirrored to 1 - sunHeight.
 */
using UnityEngine;
using TorroLin;

namespace TorroLin
{
    [System.Serializable]
    public abstract class Theme
    {
        public string Name;
        public float Weight;

        /// <summary>
        /// ap blends the sample at sunHeight with the sample at 1 - sunHeight, and near 0 or 1 it
        /// takes a single sample. For example, sunHeight 0.2 with ap 0.5 averages the samples at
        /// 0.2 and 0.8.
        /// </summary>
        public static Color Evaluate(Gradient g, float sunHeight, float ap)
        {
            if (ap <= 0.001f)
            {
                return g.Evaluate(sunHeight);
            }
            else if (ap >= 0.999f)
            {
                return g.Evaluate(1 - sunHeight);
            }
            else
            {
                return Color.Lerp(g.Evaluate(sunHeight), g.Evaluate(1 - sunHeight), ap);
            }
        }

        /// <summary>
        /// Same rule as the Color overload, applied to a curve.
        /// </summary>
        public static float Evaluate(AnimationCurve c, float sunHeight, float ap)
        {
            if (ap <= 0.001f)
            {
                return c.Evaluate(sunHeight);
            }
            else if (ap >= 0.999f)
            {
                return c.Evaluate(1 - sunHeight);
            }
            else
            {
                return Mathf.Lerp(c.Evaluate(sunHeight), c.Evaluate(1 - sunHeight), ap);
            }
        }

        public abstract void Execute(Executor executor);
    }
}
