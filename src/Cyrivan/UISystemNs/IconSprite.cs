using System;
using Cyrivan.MapNs;
using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// How a map icon is drawn: its sprite, or a prefab of its own, and the layer it goes on.
    /// </summary>
    [Serializable]
    public class IconSprite
    {
        public MapIcon icon;
        public Sprite sprite;
        public GameObject prefab;
        public bool usePrefab;
        public IconLayer layer;
    }
}
