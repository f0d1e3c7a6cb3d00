/*
 * Holds one serialized KeyDesc and pushes it into its two texts through Fresh, once at Start and
 * again on each Desc assignment. Fresh reads only keyInfo, pcKeyType and pcKeyName.
 */
using System;
using TMPro;
using UnityEngine;

namespace Cyrivan.UISystemNs.UIBase.KeyHint
{
    /// <summary>
    /// One key hint: the key (by device) and the text of what it does. Setting Desc redraws it.
    /// </summary>
    public class UIKeyHintSingle : UIKeyHintBase
    {
        [Serializable]
        public struct KeyDesc
        {
            public string keyInfo;
            public PCKey pcKeyType;
            public string pcKeyName;
            public PS4Key ps4Key;
            public XboxKey xboxKey;
        }

        [SerializeField]
        KeyDesc desc;
        [SerializeField]
        TextMeshProUGUI infoText;
        [SerializeField]
        TextMeshProUGUI keyText;

        public KeyDesc Desc
        {
            get
            {
                return desc;
            }
            set
            {
                // KeyDesc is a struct, so the getter hands out a copy; changing a field of that
                // copy redraws nothing until Desc is assigned.
                desc = value;
                Fresh();
            }
        }

        void Start()
        {
            Fresh();
        }

        void Fresh()
        {
            if (infoText != null)
            {
                infoText.text = desc.keyInfo;
            }
            if (keyText != null)
            {
                // Only a Keyboard key shows its name; every other pcKeyType clears the key text.
                keyText.text = desc.pcKeyType == PCKey.Keyboard ? desc.pcKeyName : string.Empty;
            }
        }
    }
}
