using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The HUD's tip line: tips (TipsMgr's: text, TipsType, then what the type needs) show one
    /// after another for showTime each, while enableUpdateTips lets them.
    /// </summary>
    public class MessageUICtr : MonoBehaviour
    {
        [SerializeField]
        TextMeshProUGUI label;
        [SerializeField]
        float showTime = 2f;

        public bool enableUpdateTips = true;

        Queue<string> tips = new Queue<string>();
        float left;

        /// <summary>
        /// A number tip (text, Number, group, shown thing, count) and a favor tip (text, Favor,
        /// icon, change) also show their value.
        /// </summary>
        public void SetLabel(object[] o)
        {
            string text = o[0] as string ?? string.Empty;
            TipsType type = (TipsType)o[1];
            if (type == TipsType.Number && o.Length > 4)
            {
                text += " +" + o[4];
            }
            else if (type == TipsType.Favor && o.Length > 3 && o[3] is int)
            {
                text += ((int)o[3] >= 0 ? " +" : " ") + o[3];
            }
            tips.Enqueue(text);
        }

        public void ResetLabel()
        {
            tips.Clear();
            left = 0f;
            label.gameObject.SetActive(false);
        }

        void Update()
        {
            if (!enableUpdateTips)
            {
                return;
            }
            if (left > 0f)
            {
                left -= Time.unscaledDeltaTime;
                if (left > 0f)
                {
                    return;
                }
                label.gameObject.SetActive(false);
            }
            if (tips.Count > 0)
            {
                label.text = tips.Dequeue();
                label.gameObject.SetActive(true);
                left = showTime;
            }
        }
    }
}
