/*
 * Exposes the enabled flag, aperture and focal transform of a camera's DepthOfField effect as
 * plain properties. Init must come before any property is used, because every property reads
 * through the field Init sets; Dispose clears that field again.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace Cyrivan.CameraSystemNs
{
    /// <summary>
    /// Depth of field through the camera's DepthOfField effect.
    /// </summary>
    public class DOFComponent : IDOFComponent
    {
        private DepthOfField mDepthOfField;

        public bool Enable
        {
            get { return mDepthOfField.enabled; }
            set { mDepthOfField.enabled = value; }
        }

        public float Aperture
        {
            get { return mDepthOfField.aperture; }
            set { mDepthOfField.aperture = value; }
        }

        public Transform FocusTransform
        {
            get { return mDepthOfField.focalTransform; }
            set { mDepthOfField.focalTransform = value; }
        }

        public void Init(Camera camera)
        {
            // GetComponent returns null when the camera carries no DepthOfField.
            mDepthOfField = camera.GetComponent<DepthOfField>();
        }

        public void Dispose(Camera camera)
        {
            mDepthOfField = null;
        }
    }
}
