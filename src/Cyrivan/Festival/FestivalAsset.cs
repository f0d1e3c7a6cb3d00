using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cyrivan.Festival
{
    /// <summary>
    /// The festivals of the year, in FestivalEnum order (Resources "FestivalAsset").
    /// </summary>
    [CreateAssetMenu(fileName = "FestivalAsset", menuName = "GameAsset/FestivalAsset")]
    public class FestivalAsset : ScriptableObject
    {
        [Serializable]
        public class FestivalData
        {
            /// <summary>
            /// x month, y day, z hour the festival's activity starts.
            /// </summary>
            public Vector3 startDate;
            /// <summary>
            /// x month, y day, z hour it ends; an hour below 4 still belongs to the day before.
            /// </summary>
            public Vector3 endDate;
            public int nameId;
            /// <summary>
            /// The calendar's icon.
            /// </summary>
            public string texture;
        }

        public List<FestivalData> festivals = new List<FestivalData>();
    }
}
