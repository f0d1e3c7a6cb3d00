using Cyrivan.GameResPointNs;
using Cyrivan.ModuleNs;
using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// A resource point's output screen: its panel for an opened point, the locked one otherwise
    /// (also when no point is given); Close leaves the screen.
    /// </summary>
    public class GameResPointOutputUI : MonoBehaviour
    {
        [SerializeField]
        GameObject openPanel;
        [SerializeField]
        GameObject lockedPanel;

        public void Init(ResPoint point)
        {
            bool open = point != null && Module<GameResPointModule>.Self.IsOpen(point.id);
            openPanel.SetActive(open);
            lockedPanel.SetActive(!open);
        }

        public void Close()
        {
            UIStateMgr.Instance.PopState();
        }
    }
}
