using UnityEngine;

namespace Cyrivan.TipsNs
{
    /// <summary>
    /// The pictures an image tip (TipsType.Image) shows, by type.
    /// </summary>
    public class MessageUITipImageAssets : ScriptableObject
    {
        public enum ImageType
        {
            MissionNearlyOutOfDate,
            MissionFailed,
        }
    }
}
