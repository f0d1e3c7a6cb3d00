using UnityEngine;

namespace Cyrivan.CameraSystemNs
{
    /// <summary>
    /// The mouse as the camera's input: this frame's movement on each axis.
    /// </summary>
    public class MouseInputSource : IMouseInputSource
    {
        private static readonly MouseInputSource instance = new MouseInputSource();

        public static MouseInputSource Instance
        {
            get { return instance; }
        }

        public float DeltaH
        {
            get { return Input.GetAxis("Mouse X"); }
        }

        public float DeltaV
        {
            get { return Input.GetAxis("Mouse Y"); }
        }
    }
}
