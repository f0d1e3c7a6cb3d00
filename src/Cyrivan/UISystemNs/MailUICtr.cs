/*
 * Controls the mail screen. A tab picks unprocessed or processed mail, LoadMail filters
 * MailManager's list by that flag and hands it to MailScroll, and OpenText swaps the overview for
 * the page that matches the mail type. Pages come back through BackToOverView, which marks the
 * mail as opened and redraws its item. Mail opened during the session is collected in newRead and
 * marked read only in OnDestroy.
 */
using Cyrivan.InputSolutionNs;
using Cyrivan.MailNs;
using Cyrivan.ModuleNs;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Cyrivan.AudioNs;
using Cyrivan.MessageSystem;

namespace Cyrivan.UISystemNs
{
    public class MailUICtr : MonoBehaviour
    {

        [SerializeField]
        GameObject overview;
        [SerializeField]
        GameObject hintButton;
        [SerializeField]
        MailPageBase mailPageText;
        [SerializeField]
        MailPageReceive mailPageReceive;
        [SerializeField]
        MailPageBase mailPageMission;
        [SerializeField]
        Sprite readSp;
        [SerializeField]
        Sprite notReadSp;
        [SerializeField]
        UIBase.UITabBase uiTab;

        /// <summary>
        /// Current tab: true lists mail whose Empty flag is set, false lists the rest.
        /// </summary>
        bool processed;
        List<GameObject> mailObjs;
        MailItemBase[] allMail;
        MailItemPreviewShow itemShow;

        [SerializeField]
        TextMeshProUGUI noMailText;
        [SerializeField]
        MailScroll mailScroll;
        List<MailItemBase> curList;
        List<MailItemBase> newRead = new List<MailItemBase>();

        public bool NewReadContain(MailItemBase item)
        {
            return newRead.Contains(item);
        }

        public void NewReadAdd(MailItemBase item)
        {
            newRead.Add(item);
        }

        /// <summary>
        /// False while a mail page is open, true again once the page returns to the overview.
        /// </summary>
        bool canExit = true;
        public bool CanExit
        {
            get
            {
                return canExit;
            }
        }

        void Awake()
        {
            uiTab.OnTabChange += TabChange;

        }

        void TabChange(int obj)
        {
            // Tab 0 lists unprocessed mail; any other tab lists processed mail.
            ChangePage(obj != 0);
        }

        void Start()
        {
            LoadMail();
        }

        void OnEnable()
        {
            // Spawns a preview camera prefab far off at x = -8000 for the receive page's item
            // previews; OnDisable destroys it, so each opening gets a fresh one.
            itemShow = GameUtils.AddChild(null, "Prefabs/PlayerCamForMailItemShow", false).GetComponent<MailItemPreviewShow>();
            itemShow.transform.position = new Vector3(-8000f, 0, 0);
            mailPageReceive.itemShow = itemShow;

            MessageManager.Instance.Subscribe("UIBaseTab", NextPage);
        }

        void NextPage(object[] obj)
        {
            // Tab paging messages are ignored while a mail page covers the overview.
            if (overview.activeSelf)
            {
                uiTab.NextTabWithEvent((int)obj[0] > 0);
            }
        }

        void OnDisable()
        {
            MessageManager.Instance.Unsubscribe("UIBaseTab", NextPage);
            if (itemShow != null)
            {
                Destroy(itemShow.gameObject);
            }
        }

        public void ChangePage(bool readed)
        {
            this.processed = readed;

            LoadMail();
        }

        void LoadMail()
        {
            if (mailObjs != null)
            {
                for (int i = 0; i < mailObjs.Count; i++)
                {
                    Destroy(mailObjs[i]);
                }
            }
            mailObjs = new List<GameObject>();
            allMail = Module<MailManager>.Self.MailList;
            // The no-mail text depends on the full mail list, not the filtered tab, so an empty
            // tab shows no message when the other tab has mail.
            if (allMail == null || allMail.Length == 0)
            {
                noMailText.gameObject.SetActive(true);
            }
            else
            {
                noMailText.gameObject.SetActive(false);
            }
            curList = new List<MailItemBase>();
            for (int i = 0; allMail != null && i < allMail.Length; i++)
            {
                if (allMail[i].Empty == processed)
                {
                    curList.Add(allMail[i]);
                }
            }
            mailScroll.processed = processed;
            mailScroll.FreshList(curList);
        }

        public bool OpenText(int index)
        {
            // Returns false for an index outside curList and leaves the overview as it is. A type
            // without a case hides the overview without showing any page. LearnCreation mail also
            // runs its learn step each time it is opened.
            if (curList == null
                || curList.Count <= index
                || index < 0)
            {
                return false;
            }
            canExit = false;
            overview.SetActive(false);
            switch (curList[index].Type)
            {
                case MailType.Common:
                    mailPageText.Show(BackToOverView, curList[index]);
                    break;
                case MailType.Gift:
                    mailPageReceive.Show(BackToOverView, curList[index]);
                    break;
                case MailType.Mission:
                    mailPageMission.Show(BackToOverView, curList[index]);
                    break;
                case MailType.Newspaper:
                    mailPageText.Show(BackToOverView, curList[index]);
                    break;
                case MailType.Notification:
                    mailPageText.Show(BackToOverView, curList[index]);
                    break;
                case MailType.LearnCreation:
                    mailPageText.Show(BackToOverView, curList[index]);
                    (curList[index] as MailLearnBlueprint).LearnCreation();
                    break;
                case MailType.DateMessage:
                    mailPageText.Show(BackToOverView, curList[index]);
                    break;
                default:
                    break;
            }
            // Queues the mail for OnDestroy to mark as read.
            newRead.Add(curList[index]);
            return true;
        }

        /// <summary>
        /// Callback handed to each page's Show. It restores the overview, sets isOpened so the item
        /// redraws as opened, and allows exiting again.
        /// </summary>
        void BackToOverView(MailItemBase mail)
        {
            canExit = true;
            overview.SetActive(true);
            mail.isOpened = true;
            mailScroll.FreshElement(mail);
        }

        public void EscMail()
        {
            UIStateMgr.Instance.PopState();
        }

        void OnDestroy()
        {
            // Commits the read state for every mail opened during this session.
            for (int i = 0; i < newRead.Count; i++)
            {
                newRead[i].SetReaded(true);
            }
        }
    }
}
