using System;
using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The object a map's icons of one layer go under.
    /// </summary>
    [Serializable]
    public class LayerObject
    {
        public IconLayer layer;
        public GameObject root;
    }
}
