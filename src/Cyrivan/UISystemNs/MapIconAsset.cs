using System.Collections.Generic;
using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The maps' icon set: how each MapIcon is drawn.
    /// </summary>
    [CreateAssetMenu(fileName = "MapIconAsset", menuName = "Asset/MapIconAsset")]
    public class MapIconAsset : ScriptableObject
    {
        public List<IconSprite> iconSpriteList = new List<IconSprite>();
    }
}
