using UnityEngine;

namespace Cyrivan.CameraSystemNs
{
    /// <summary>
    /// The colour lookup of the camera: one curve for each channel, on while enabled.
    /// </summary>
    public class LUTComponent : ILUTComponent
    {
        public bool Enable { get; set; }

        public AnimationCurve R_Channel { get; set; }

        public AnimationCurve G_Channel { get; set; }

        public AnimationCurve B_Channel { get; set; }

        public void Init(Camera camera)
        {
        }

        public void Dispose(Camera camera)
        {
        }
    }
}
