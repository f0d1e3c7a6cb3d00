using UnityEngine;

namespace Cyrivan
{
    /// <summary>
    /// Where a scenario load takes the player: the portal index of the scene config, or with
    /// disableJsonData the given position and rotation.
    /// </summary>
    public class PortalData
    {
        public struct PosRot
        {
            public Vector3 pos;
            public Vector3 rot;
        }

        public bool disableJsonData;
        public string fromScenario;
        public string toScenario;
        public int portalIndex;
        public PosRot[] toPosRots;
    }
}
