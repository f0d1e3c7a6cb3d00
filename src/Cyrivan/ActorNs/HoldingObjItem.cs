using UnityEngine;

namespace Cyrivan.ActorNs
{
    /// <summary>
    /// An extra object an actor holds besides its main one (a held item's second part), and the
    /// bone it mounts on.
    /// </summary>
    public class HoldingObjItem
    {
        public GameObject holdingObj;
        public string mountBoneName;
    }
}
