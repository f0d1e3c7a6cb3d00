using System;
using UnityEngine;

namespace GameConfigNs
{
    /// <summary>
    /// A place in a scene: position and rotation (Euler angles).
    /// </summary>
    [Serializable]
    public struct PosAndRot
    {
        public Vector3 pos;
        public Vector3 rot;
    }
}
