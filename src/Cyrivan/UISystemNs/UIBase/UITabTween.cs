using UnityEngine;

namespace Cyrivan.UISystemNs.UIBase
{
    /// <summary>
    /// Tabs whose marker moves to the chosen one: the marker goes to the tab's place.
    /// </summary>
    public class UITabTween : MonoBehaviour
    {
        [SerializeField]
        RectTransform marker;
        [SerializeField]
        RectTransform[] tabs;

        public int CurIndex { get; private set; }

        public void ChangeTab(int index)
        {
            CurIndex = index;
            marker.localPosition = tabs[index].localPosition;
        }
    }
}
