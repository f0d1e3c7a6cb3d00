using UnityEngine;

namespace Pelnorex.ImageEffect
{
    /// <summary>
    /// The camera's far sky picture, an image effect beside GlobalFog; OptionItemCtr turns it on
    /// only while the far clip plane reaches the sky.
    /// </summary>
    [RequireComponent(typeof(Camera))]
    public class SkyboxTexture : MonoBehaviour
    {
    }
}
