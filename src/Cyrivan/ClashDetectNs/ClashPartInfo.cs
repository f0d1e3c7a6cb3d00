using UnityEngine;

namespace Cyrivan.ClashDetectNs
{
    /// <summary>
    /// On a part of a body that hits can strike: how much of a hit's damage the part takes (a
    /// head more, an armoured arm less).
    /// </summary>
    public class ClashPartInfo : MonoBehaviour
    {
        public float dmgRatio = 1f;
    }
}
