using System;
using Cyrivan.MailNs;
using TMPro;
using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// An open gift letter: its text and sender, its first item shown by the preview camera the
    /// mailbox gives it; its confirm takes the items into the bag.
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
            if (mail.Items.Count > 0)
            {
                itemShow.SetItem(mail.Items[0].id);
            }
        }

        protected override void Confirm(object[] obj)
        {
            mail.TakeItems();
            Hide();
        }
    }
}
