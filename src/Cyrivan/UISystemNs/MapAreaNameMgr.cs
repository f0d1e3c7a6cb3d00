using System;
using Cyrivan.ModuleNs;
using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The main scene's named areas (boxes in world space); under the minimap shows the name of
    /// the one the player stands in, the first listed when they overlap.
    /// </summary>
    public class MapAreaNameMgr : MonoBehaviour, IMapDetail
    {
        [Serializable]
        public class Area
        {
            public int nameId;
            public Bounds bounds;
        }

        public static MapAreaNameMgr Instance { get; private set; }

        [SerializeField]
        Area[] areas = new Area[0];

        void Awake()
        {
            Instance = this;
        }

        void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        public bool Enable
        {
            get { return Current != null; }
        }

        public string GetDetail()
        {
            return TextMgr.GetStr(Current.nameId);
        }

        Area Current
        {
            get
            {
                Vector3 pos = Module<Player>.Self.GamePos;
                return Array.Find(areas, a => a.bounds.Contains(pos));
            }
        }
    }
}
