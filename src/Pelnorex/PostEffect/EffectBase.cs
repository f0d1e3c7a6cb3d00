/*
 * Base for chain stages: order sorts them, enable toggles them, Init registers setters, and
 * OnRender returns the texture the next stage reads.
 */
using UnityEngine;

namespace Pelnorex.PostEffect
{
    [System.Serializable]
    public class EffectBase : ScriptableObject
    {
        [SerializeField]
        internal int order = 1;
        [SerializeField]
        internal bool enable = false;

        public virtual void Init()
        { }

        public virtual RenderTexture OnRender(Material mat, RenderTexture source, RenderTexture destTexture)
        {
            return destTexture;
        }
    }
}
