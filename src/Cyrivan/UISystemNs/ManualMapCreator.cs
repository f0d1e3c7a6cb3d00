using System;
using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The drawn map of a scene without a map picture (a "manual" scene): the scene holds one,
    /// with the map prefab, the square it covers (centre and half side) and the name shown under
    /// the minimap. The map screens put a copy of the map under their own object, one per kind.
    /// </summary>
    public class ManualMapCreator : MonoBehaviour, IMapDetail
    {
        public enum MapType
        {
            MiniMap,
            WholeMap,
        }

        public static ManualMapCreator Instance { get; private set; }

        public float manualRadius;
        public Vector3 manualCenter;
        [SerializeField]
        GameObject mapPrefab;
        [SerializeField]
        int nameId;

        Action manualMapCB;
        bool ready;
        GameObject[] shown = new GameObject[2];

        /// <summary>
        /// Runs once the map is ready, at once if it already is.
        /// </summary>
        public Action ManualMapCB
        {
            get
            {
                return manualMapCB;
            }
            set
            {
                manualMapCB = value;
                if (ready && value != null)
                {
                    value();
                }
            }
        }

        public bool Enable
        {
            get { return nameId != 0; }
        }

        void Awake()
        {
            Instance = this;
        }

        void Start()
        {
            ready = true;
            if (manualMapCB != null)
            {
                manualMapCB();
            }
        }

        void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        public void ShowManualMap(GameObject parent, MapType type)
        {
            ClearManualMap(type);
            shown[(int)type] = Instantiate(mapPrefab, parent.transform, false);
        }

        public void ClearManualMap(MapType type)
        {
            if (shown[(int)type] != null)
            {
                Destroy(shown[(int)type]);
                shown[(int)type] = null;
            }
        }

        public string GetDetail()
        {
            return TextMgr.GetStr(nameId);
        }
    }
}
