using System;
using Cyrivan.MailNs;
using TMPro;
using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// An open gift letter: its text and sender, with the preview camera the mailbox gives it
    /// for showing the gift.
    /// </summary>
    public class MailPageReceive : MailPageBase
    {
        [SerializeField]
        TextMeshProUGUI senderName;

        [NonSerialized]
        public MailItemPreviewShow itemShow;

        public override void Show(Action<MailItemBase> closeCB, MailItemBase mail)
        {
            base.Show(closeCB, mail);
            text.text = mail.GetContent();
            senderName.text = mail.GetSenderName();
        }

        protected override void Confirm(object[] obj)
        {
            Hide();
        }
    }
}
