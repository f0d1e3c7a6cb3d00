using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameConfigNs
{
    /// <summary>
    /// What the game knows of one scene: where its portals put the player (PortalIn: arriving in
    /// it; PortalOut: back in the main scene when leaving it), its map (sprite, centre, radius,
    /// scale, or a manual map) and where it sits on the world map, and its rules.
    /// </summary>
    [Serializable]
    public class SceneConfig
    {
        public string sceneName;
        public string name;
        public bool isMainScene;
        public bool JumpDisable;
        public List<PosAndRot> PortalIn = new List<PosAndRot>();
        public List<PosAndRot> PortalOut = new List<PosAndRot>();
        public string MapSprite;
        public Vector2 MapCenter;
        public float radius;
        public int MiniSizeMulti = 1;
        public bool Manual;
        public Vector3 posInWorldMap;

        [NonSerialized]
        private List<MonoBehaviour> portalsIn = new List<MonoBehaviour>();
        [NonSerialized]
        private List<MonoBehaviour> portalsOut = new List<MonoBehaviour>();

        /// <summary>
        /// Files a live portal of the scene: one seen from the main scene leads in, else out.
        /// </summary>
        public void RegistPortal(MonoBehaviour portal, bool fromMain)
        {
            List<MonoBehaviour> list = fromMain ? portalsIn : portalsOut;
            if (!list.Contains(portal))
            {
                list.Add(portal);
            }
        }

        public void UnRegistPortal(MonoBehaviour portal, bool fromMain)
        {
            (fromMain ? portalsIn : portalsOut).Remove(portal);
        }
    }
}
