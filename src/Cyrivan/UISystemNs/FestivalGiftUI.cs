using System;
using Cyrivan.Festival;
using Cyrivan.ItemSystem;
using Cyrivan.ModuleNs;
using TMPro;
using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The festival gift screen: the gift's item and count; Confirm takes it (the caller's action)
    /// and leaves the screen.
    /// </summary>
    public class FestivalGiftUI : MonoBehaviour
    {
        [SerializeField]
        TextMeshProUGUI giftText;

        Action onConfirm;

        public void SetData(GiftData gift, Action onConfirm)
        {
            this.onConfirm = onConfirm;
            giftText.text = Module<ItemDataMgr>.Self.GetItemBaseData(gift.itemId).Name + " x" + gift.count;
        }

        public void Confirm()
        {
            UIStateMgr.Instance.PopState();
            if (onConfirm != null)
            {
                onConfirm();
            }
        }
    }
}
