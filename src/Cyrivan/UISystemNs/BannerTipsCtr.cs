using Cyrivan.MessageSystem;
using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// "BannerTips" (the tip's level, its text, how long it shows, large or not) shows the tip on
    /// the tips canvas (UIUtils.ShowTips, whose arguments these are).
    /// </summary>
    public class BannerTipsCtr : MonoBehaviour
    {
        void Awake()
        {
            MessageManager.Instance.Subscribe("BannerTips", Show);
        }

        void OnDestroy()
        {
            MessageManager.Instance.Unsubscribe("BannerTips", Show);
        }

        void Show(object[] args)
        {
            UIUtils.ShowTips((TipsLevel)(int)args[0], (string)args[1], (float)args[2], (bool)args[3]);
        }
    }
}
