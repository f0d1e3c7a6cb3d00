using System.Collections.Generic;
using UnityEngine;

namespace Cyrivan.UISystemNs.UIBase.KeyHint
{
    /// <summary>
    /// A row of key hints, its children in order.
    /// </summary>
    public class UIKeyHintCtr : MonoBehaviour
    {
        List<UIKeyHintSingle> hints;

        List<UIKeyHintSingle> Hints
        {
            get
            {
                if (hints == null)
                {
                    hints = new List<UIKeyHintSingle>(GetComponentsInChildren<UIKeyHintSingle>(true));
                }
                return hints;
            }
        }

        /// <summary>
        /// Shows or hides the hints from start on, one flag each; e.g. (0, false, true) hides the
        /// first and shows the second.
        /// </summary>
        public void SetKeyShow(int start, params bool[] show)
        {
            for (int i = 0; i < show.Length && start + i < Hints.Count; i++)
            {
                Hints[start + i].gameObject.SetActive(show[i]);
            }
        }

        public void SetKeyInfo(int index, string info)
        {
            UIKeyHintSingle.KeyDesc desc = Hints[index].Desc;
            desc.keyInfo = info;
            Hints[index].Desc = desc;
        }
    }
}
