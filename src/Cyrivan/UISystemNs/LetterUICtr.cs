using System;
using TMPro;
using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// A letter read on screen: its text; closing it runs the reader's callback.
    /// </summary>
    public class LetterUICtr : MonoBehaviour
    {
        [SerializeField]
        TextMeshProUGUI text;

        Action onClose;

        public int LetterId { get; private set; }

        public void ShowLetter(string content, Action onClose, int letterId)
        {
            text.text = content;
            this.onClose = onClose;
            LetterId = letterId;
        }

        public void Close()
        {
            if (onClose != null)
            {
                onClose();
            }
        }
    }
}
