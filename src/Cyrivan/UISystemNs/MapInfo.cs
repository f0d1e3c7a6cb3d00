/*
 * Shows map text in a UI Text and keeps the base string, so a detail suffix can be swapped without
 * stacking on earlier ones.
 */
namespace Cyrivan.UISystemNs
{
    using UnityEngine;
    using UnityEngine.UI;

    public class MapInfo : MonoBehaviour
    {
        public Text mapInfo;
        private string info;
        private string detail;

        public void SetMapInfo(string str)
        {
            this.mapInfo.text = str;
            this.info = str;
        }

        /// <summary>
        /// Does nothing when the detail is unchanged. Otherwise it rebuilds the text from the
        /// stored base, which drops the old suffix. For example, base "Forest" with detail "Cave"
        /// gives "Forest Cave". If the base reads back null, the detail is shown alone.
        /// </summary>
        public void SetMapInfoWithDetail(string detailStr)
        {
            if (this.detail != detailStr)
            {
                this.detail = detailStr;
                this.mapInfo.text = this.info;
                if (this.mapInfo.text == null)
                {
                    this.mapInfo.text = detailStr;
                }
                else if (detailStr != null)
                {
                    this.mapInfo.text = this.mapInfo.text + " " + detailStr;
                }
            }
        }
    }
}
