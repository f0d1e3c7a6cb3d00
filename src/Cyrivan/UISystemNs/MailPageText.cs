/*
 * Mail page for text-style mail. Show fills the title, body, date and sender fields, the sign-off
 * fields stay hidden until the last page of the body is displayed, and confirming simply hides the
 * page.
 */
using Cyrivan.MailNs;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Cyrivan.UISystemNs
{
    public class MailPageText : MailPageBase
    {
        [SerializeField]
        TextMeshProUGUI title;
        [SerializeField]
        TextMeshProUGUI date;
        [SerializeField]
        TextMeshProUGUI endName;
        [SerializeField]
        TextMeshProUGUI senderName;

        public override void Show(Action<MailItemBase> closeCB, MailItemBase mail)
        {
            base.Show(closeCB, mail);
            MailType mailType = mail.Type;
            // Only Common, Newspaper, Notification, LearnCreation and DateMessage mail fill the
            // fields; other types keep whatever the fields showed before. The title is cleared,
            // and the sender name goes into both the sign-off field and the sender field.
            if (mailType == MailType.Common || mailType == MailType.Newspaper || mailType == MailType.Notification || mailType == MailType.LearnCreation || mailType == MailType.DateMessage)
            {
                title.text = string.Empty;
                text.text = mail.GetContent();
                endName.text = mail.GetSenderName();
                date.text = mail.GetSendDate();
                senderName.text = mail.GetSenderName();
            }

        }

        public override void ChangePage(int index)
        {
            base.ChangePage(index);
            // The date, sign-off and sender become visible only when the displayed page equals the
            // page count, that is, on the last page of the body.
            bool active = text.textInfo.pageCount == text.pageToDisplay;
            date.gameObject.SetActive(active);
            endName.gameObject.SetActive(active);
            senderName.gameObject.SetActive(active);
        }

        protected override void Confirm(object[] obj)
        {
            Hide();
        }
    }
}
