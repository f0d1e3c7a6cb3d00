/*
 * Horizontal mail list built on UIAsyncLoadDynamic. Each spawned item gets its icon, title, click
 * handlers and explicit left/right navigation, and a slider mirrors the scrollbar in both
 * directions. A click asks MailUICtr to open the mail and, on the unprocessed tab, records it as
 * newly read. FreshElement redraws a single item after its page closes.
 */
using Cyrivan.MailNs;
using Cyrivan.UISystemNs.Grid;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Cyrivan.AudioNs;

namespace Cyrivan.UISystemNs
{
    public class MailScroll : UIAsyncLoadDynamic<MailItemBase>
    {
        /// <summary>
        /// Set by MailUICtr before FreshList; true while the processed-mail tab is showing.
        /// </summary>
        [System.NonSerialized]
        public bool processed;

        [SerializeField]
        Scrollbar scrollBar;
        [SerializeField]
        Slider slider;
        [SerializeField]
        MailUICtr mailUI;

        [SerializeField]
        HorizontalLayoutGroup hlg;
        [SerializeField]
        RectTransform viewport;
        [SerializeField]
        float maxIconWidth;
        List<GridMail> mails = new List<GridMail>();

        void Awake()
        {
            // Pads both sides by half of the canvas width left over after one icon, so the first
            // and last items can sit centered; for example, a canvas of 1920 and a maxIconWidth of
            // 400 give 760 on each side.
            float pandding = (UIStateComm.Instance.canvas.transform as RectTransform).rect.width - maxIconWidth;
            pandding /= 2;
            hlg.padding.left = (int)pandding;
            hlg.padding.right = (int)pandding;
            hlg.CalculateLayoutInputHorizontal();
            slider.onValueChanged.AddListener(SliderChange);
        }

        void SliderChange(float arg0)
        {
            scrollBar.value = arg0;
        }

        protected override void Update()
        {
            base.Update();
            // Copies the scrollbar into the slider every frame, while SliderChange copies slider
            // moves back, so the two stay in step whichever one the player drags.
            slider.value = scrollBar.value;
        }

        public override void FreshList(List<MailItemBase> infos)
        {
            // mails is cleared before the base refresh so that items added by InstantieListObj
            // line up with infos by index, which FreshElement and SetElement rely on.
            mails = new List<GridMail>();
            base.FreshList(infos);
            scrollBar.value = 0;
            if (mails.Count > 0)
            {
                GetComponent<UguiSetFirstSelect>().SetFirst(mails[0].selectableBg);
            }
        }

        protected override void InstantieListObj(int index, GameObject obj)
        {

            GridMail mail = obj.GetComponentInChildren<GridMail>();
            mails.Add(mail);
            SetElement(mail, index);
            // Both handlers run on every click. The first opens the mail and, on the unprocessed
            // tab, adds it to newRead. The second makes the clicked item the remembered first
            // selection, even when opening fails.
            mail.onClick += o =>
            {
                if (!mailUI.OpenText(index))
                {
                    return;
                }
                if (!processed)
                {
                    Sprite sp = ResManager.LoadSprite(infos[index].IconPath);
                    if (sp == null)
                    {
                        sp = ResManager.LoadSprite("Mail/Mail1_1");
                    }
                    mailUI.NewReadAdd(infos[index]);
                }
                
            };
            mail.onClick += o =>
            {
                UguiSetFirstSelect uMF = GetComponent<UguiSetFirstSelect>();
                uMF.first = mail.selectableBg;
                uMF.SetFirstToEventSystem();
            };
            
        }

        public void FreshElement(MailItemBase info)
        {
            // info must be in the current infos list; its index picks the matching GridMail.
            int id = infos.IndexOf(info);
            SetElement(mails[id], id);
            
        }

        void SetElement(GridMail mail,int index)
        {
            // The icon is drawn at half its native size, so 256x128 becomes 128x64. Navigation is
            // a struct, so each copy is edited and then assigned back. Linking to mails[index - 1]
            // needs items to be set up in ascending index order.
            mail.clickIcon.sprite = ResManager.LoadSprite(infos[index].IconPath);
            mail.num.text = TextMgr.GetStr(infos[index].GetTitle());
            mail.clickIcon.SetNativeSize();
            mail.clickIcon.rectTransform.sizeDelta /= 2f;
            UnityEngine.UI.Navigation navigation = mail.selectableBg.navigation;
            navigation.mode = Navigation.Mode.Explicit;
            
            if (index > 0)
            {
                UnityEngine.UI.Navigation navigation2 = mails[index - 1].selectableBg.navigation;
                navigation2.selectOnRight = mail.selectableBg;
                navigation.selectOnLeft = mails[index - 1].selectableBg;
                mails[index - 1].selectableBg.navigation = navigation2;
            }
            mail.selectableBg.navigation = navigation;
        }
    }
}
