/*
 * Show stores the letter and the close action, activates the page, subscribes TurnPage to the
 * "UIBasePage" message and opens page 1. Hide removes the subscription, deactivates the page, then
 * hands the letter to the close action. Subclasses decide in Confirm what the button does.
 */
using System;
using Cyrivan.MailNs;
using Cyrivan.MessageSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// An open letter: its text shown page by page ("UIBasePage" turns), closed by its confirm
    /// button, which hands the letter back to the mailbox.
    /// </summary>
    public abstract class MailPageBase : MonoBehaviour
    {
        [SerializeField]
        protected TextMeshProUGUI text;
        [SerializeField]
        Button confirmButton;

        Action<MailItemBase> closeCB;
        protected MailItemBase mail;

        void Awake()
        {
            // The button passes null, as it has no message arguments.
            confirmButton.onClick.AddListener(() => Confirm(null));
        }

        public virtual void Show(Action<MailItemBase> closeCB, MailItemBase mail)
        {
            this.closeCB = closeCB;
            this.mail = mail;
            gameObject.SetActive(true);
            MessageManager.Instance.Subscribe("UIBasePage", TurnPage);
            ChangePage(1);
        }

        void TurnPage(object[] obj)
        {
            // A positive obj[0] moves forward a page, and zero or less moves back one. From page 3
            // of 3, stepping forward gives 4, which is outside 1..pageCount, so nothing changes.
            int page = text.pageToDisplay + ((int)obj[0] > 0 ? 1 : -1);
            if (page >= 1 && page <= text.textInfo.pageCount)
            {
                ChangePage(page);
            }
        }

        public virtual void ChangePage(int index)
        {
            text.pageToDisplay = index;
        }

        protected abstract void Confirm(object[] obj);

        protected void Hide()
        {
            MessageManager.Instance.Unsubscribe("UIBasePage", TurnPage);
            gameObject.SetActive(false);
            if (closeCB != null)
            {
                closeCB(mail);
            }
        }
    }
}
