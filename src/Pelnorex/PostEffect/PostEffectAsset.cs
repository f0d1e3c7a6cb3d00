/*
 * Holds the effect stages and runs them as a chain, with each OnRender receiving the texture the
 * previous one returned.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pelnorex.PostEffect
{
    public class PostEffectAsset : ScriptableObject
    {
        [SerializeField]
        List<EffectBase> effectList;

        public void Init()
        {
            // In play mode each stage is cloned, so runtime changes affect the clone and not the
            // asset. Init then registers the clone's setters with PostEffectCtr.PostEffect, which
            // must already be set.
            for (int i = 0; i < effectList.Count; ++i)
            {
                if (Application.isPlaying)
                    effectList[i] = GameObject.Instantiate(effectList[i]);
                effectList[i].Init();
            }
            // Sorting runs after Init, so setters are registered in list order while rendering
            // follows ascending order; List.Sort keeps no order among equal values.
            effectList.Sort((a, b) => { return a.order.CompareTo(b.order); });
        }

        public RenderTexture OnRender(Material mat, RenderTexture source, RenderTexture destTexture)
        {
            for (int i = 0; i < effectList.Count; ++i)
            {
                source = effectList[i].OnRender(mat, source, destTexture);
            }
            return source;
        }
    }
}
