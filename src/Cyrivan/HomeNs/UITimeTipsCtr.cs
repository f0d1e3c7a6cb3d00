using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Cyrivan.HomeNs
{
    /// <summary>
    /// The bar over a power machine: on/off icon, its time left and the loads of its grid.
    /// </summary>
    public class UITimeTipsCtr : MonoBehaviour
    {
        [SerializeField] Image stateIcon;
        [SerializeField] TextMeshProUGUI timeText;
        [SerializeField] TextMeshProUGUI loadText;

        Sprite onSprite;
        Sprite offSprite;

        public void InitIcon(string onPath, string offPath)
        {
            onSprite = Resources.Load<Sprite>(onPath);
            offSprite = Resources.Load<Sprite>(offPath);
        }

        /// <summary>
        /// A time below 0 is shown as none (a grid supply has no time of its own); loads as
        /// used/total.
        /// </summary>
        public void UpdateInfo(int time, int loads, int totalLoads, bool working)
        {
            if (stateIcon != null)
                stateIcon.sprite = working ? onSprite : offSprite;
            if (timeText != null)
                timeText.text = time < 0 ? string.Empty : GameUtils.MinuteConverTime(time);
            if (loadText != null)
                loadText.text = loads + "/" + totalLoads;
        }
    }
}
