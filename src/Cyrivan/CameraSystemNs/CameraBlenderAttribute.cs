using UnityEngine;

namespace Cyrivan.CameraSystemNs
{
    /// <summary>
    /// A named value that components hand to each other through the CameraAgent (a shared
    /// distance, a colour curve). Blending touches the int and float kinds only.
    /// </summary>
    public struct CameraBlenderAttribute
    {
        public string Name;
        public int? IntValue;
        public float? FloatValue;
        public AnimationCurve AnimationCurveValue;
    }
}
