// Stand-in for Standard Assets' UnityStandardAssets.ImageEffects.DepthOfField: keeps its focus
// settings; nothing is rendered.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class DepthOfField : MonoBehaviour
    {
        public float focalLength = 10f;
        public float focalSize = 0.05f;
        public float aperture = 0.5f;
        public Transform focalTransform;
        public float maxBlurSize = 2f;
    }
}
