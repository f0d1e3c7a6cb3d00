// Stand-in for WhiteCat's PlayMode, Interpolator and MaterialProperty (WhiteCat.Tween).
using UnityEngine;

namespace WhiteCat.Tween
{
    public enum PlayMode
    {
        /// <summary>Plays in the tweener's direction and stops at the end.</summary>
        Forward,

        /// <summary>Plays back to 0 and stops there.</summary>
        RecoverAndEnd,
    }

    /// <summary>
    /// Maps raw progress to eased progress; the stand-in's curve is linear.
    /// </summary>
    public class Interpolator
    {
        public float Evaluate(float t)
        {
            return t;
        }
    }

    [System.Serializable]
    public class MaterialProperty
    {
        public Renderer renderer;
        public int materialIndex;
        public string propertyName = "_Color";
    }
}
