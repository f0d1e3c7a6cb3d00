using UnityEngine;

namespace Cyrivan.TreasureRevealerNs
{
    /// <summary>
    /// Something the treasure revealer can point at: a chest or a portal entrance.
    /// </summary>
    public class RevealLightPoint
    {
        public Transform transf;
        public LightPointType type;

        public RevealLightPoint(Component point, LightPointType type)
        {
            transf = point == null ? null : point.transform;
            this.type = type;
        }
    }
}
