/*
 * Contracts for camera effects. One is depth of field with an aperture and a focus transform; the
 * other is a colour lookup built from red, green and blue curves. Both are switched by Enable,
 * initialised on a camera and disposed from it.
 */
using UnityEngine;

namespace Cyrivan.CameraSystemNs
{
    public interface IDOFComponent
    {
        bool Enable { get; set; }
        float Aperture { get; set; }
        Transform FocusTransform { get; set; }

        void Init(Camera camera);
        void Dispose(Camera camera);
    }

    public interface ILUTComponent
    {
        bool Enable { get; set; }
        AnimationCurve R_Channel { get; set; }
        AnimationCurve G_Channel { get; set; }
        AnimationCurve B_Channel { get; set; }

        void Init(Camera camera);
        void Dispose(Camera camera);
    }
}
