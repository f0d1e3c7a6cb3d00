/*
 * Serializable holder that pairs an icon GameObject with an IMap and a MapIcon value, which starts
 * at MapIcon.MAX.
 */
namespace Cyrivan.UISystemNs
{
    using Cyrivan.MapNs;
    using System;
    using UnityEngine;

    [Serializable]
    public class MapIconData
    {
        public GameObject iconObject;
        public MapIcon curIcon = MapIcon.MAX;

        public IMap imap { get; set; }
    }
}
