/*
 * Drives the newspaper book. On Start it builds a flat list of content ids, three per page, wires
 * the page-turn callbacks and the tab-input message, and picks title art by game language. The
 * page turner calls CheckPage, which moves curPage and reports whether the move stayed in range.
 * TurnStart and TurnEnd then fill the two page views from curPage. ShowInfo opens a detail panel
 * for a chosen slot, or offers an advert purchase when the slot holds the lease placeholder.
 * BuyAds spends gold and registers the advert with the newsstand manager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Cyrivan;
using Cyrivan.UISystemNs.UIBase;
using Cyrivan.UISystemNs;
using Cyrivan.Newsstand;
using Cyrivan.MessageSystem;
using Cyrivan.ModuleNs;
using System;
using Cyrivan.ConfigNs;
using Cyrivan.OptionNs;
using WhiteCat.Tween;
using Cyrivan.InputSolutionNs;
using Cyrivan.HomeNs;
using Tips_Type = Cyrivan.UISystemNs.TipsLevel;

public class NewsstandUICtr : MonoBehaviour
{
    [SerializeField]
    private UIPageTurning page;
    [SerializeField]
    private NewsstandPageUICtr firstPage;
    [SerializeField]
    private NewsstandPageUICtr secondPage;
    [SerializeField]
    private GameObject leftBtn;
    [SerializeField]
    private GameObject rightBtn;
    [SerializeField]
    private GameObject arrKeyTip;

    [SerializeField]
    private GameObject infoUI;
    [SerializeField]
    private TextMeshProUGUI infoTitle;
    [SerializeField]
    private TextMeshProUGUI infoBody;
    [SerializeField]
    private Tweener infoTw;

   

    /// <summary>
    /// Zero-based page index; page p shows pageList entries p*3 through p*3+2.
    /// </summary>
    private int curPage = 0;

    /// <summary>
    /// Flat list of content ids, which InitInfo pads to a multiple of three.
    /// </summary>
    [SerializeField]
    [Disable]
    private List<int> pageList;

    [SerializeField]
    private Image titleFirst;
    [SerializeField]
    private Image titleSecond;

    [SerializeField]
    private Sprite zhBG;
    [SerializeField]
    private Sprite enBG;

    /// <summary>
    /// Placeholder content id; clicking it leads to buying an advert instead of opening an article.
    /// </summary>
    private int LeaseId = 8002;
    /// <summary>
    /// Id passed to AddAdvertisement when an advert is bought.
    /// </summary>
    private int AdvertisementId = 8001;

    void Start()
    {
        // The subscription is removed in OnDestroy; the message's first argument gives the turn
        // direction.
        MessageManager.Instance.Subscribe("UIBasePage", OnInputTab);
        page.checkPage += CheckPage;
        page.OnPageTurningEnd += TurnEnd;
        page.OnPageTurningStart += TurnStart;
        InitInfo();
        // Runs after InitInfo because it needs pageList. From 0 it steps to -1, clamps back to
        // page 0 and sets the arrows for the first page.
        CheckPage(false);
        InitLanguage();
    }

    private void InitLanguage()
    {
        LANGUAGE language = OptionsMgr.Instance.LanguageGame;
        var curLanguage = (Language)language;
        Sprite target = null;
        // Any language other than Chinese uses the English title art.
        switch (curLanguage)
        {
            case Language.CHINESE:
                target = zhBG;
                break;
            case Language.ENGLISH:
                target = enBG;
                break;
            default:
                target = enBG;
                break;
        }
        titleFirst.sprite = target;
        titleSecond.sprite = target;
        // Resizes both images to the chosen sprite's own dimensions.
        titleFirst.SetNativeSize();
        titleSecond.SetNativeSize();
    }

    private void OnDestroy()
    {
        MessageManager.Instance.Unsubscribe("UIBasePage", OnInputTab);
    }

    private void OnInputTab(object[] objs)
    {
        // Positive values turn forward; zero or negative values turn back.
        int direct = (int)objs[0];
        page.TurnPage(direct>0);
    }

    private void InitInfo()
    {
        pageList = new List<int>();

        var ids = NewsstandTime.GetNewsPaper(Module<TimeManager>.Self.Year, Module<TimeManager>.Self.Month, Module<NewsstandMgr>.Self.Seed);
        foreach (var item in ids)
        {
            pageList.Add(item.ContentID);
        }

        if (Module<NewsstandMgr>.Self.MissionIDs != null)
        {
            pageList.AddRange(Module<NewsstandMgr>.Self.MissionIDs);
        }
        // The list is reordered before the advert slot is added, so the advert or placeholder
        // always comes after every news and mission entry.
        pageList = GameUtils.RandomSortList(pageList);
        // Day count measured from a default GameDateTime, the same measure BuyAds passes to
        // AddAdvertisement.
        var span = Module<TimeManager>.Self.DateTime - new Fenbemex.GameDateTime();
        // The advert is shown only when one is set and the day count exceeds AdvertisementDays;
        // otherwise the lease placeholder takes that slot.
        if (Module<NewsstandMgr>.Self.AdvertisementID != 0 && span.TotalDays > Module<NewsstandMgr>.Self.AdvertisementDays)
        {
            pageList.Add(Module<NewsstandMgr>.Self.AdvertisementID);
        }
        else
        {
            pageList.Add(LeaseId);
        }

        // Pads with placeholders so every page has three ids; for example, 7 entries get two more,
        // giving 9 entries and three pages.
        while (pageList.Count % 3 != 0)
        {
            pageList.Add(LeaseId);
        }
        // curPage is still 0 here, so the visible page shows the first three ids.
        firstPage.SetInfo(GetIndexId(curPage, 0), GetIndexId(curPage, 1), GetIndexId(curPage, 2));
    }

    /// <summary>
    /// Both turn handlers read curPage after CheckPage has changed it, so both views end up showing
    /// the ids of the current page.
    /// </summary>
    void TurnStart(bool arg1, GameObject arg2)
    {
        secondPage.SetInfo(GetIndexId(curPage, 0), GetIndexId(curPage, 1), GetIndexId(curPage, 2));
    }

    void TurnEnd(bool arg1, GameObject arg2)
    {
        firstPage.SetInfo(GetIndexId(curPage, 0), GetIndexId(curPage, 1), GetIndexId(curPage, 2));
    }

    /// <summary>
    /// There is no bounds check here; callers keep page within 0 to Count/3-1 and index within 0 to
    /// 2.
    /// </summary>
    private int GetIndexId(int page, int index)
    {
        return pageList[page * 3 + index];
    }

    private bool CheckPage(bool next)
    {
        // While the detail panel is open, every turn is refused and curPage stays unchanged.
        if (infoUI.activeSelf)
        {
            return false;
        }

        bool result = false;
        if (next)
        {
            curPage++;
        }
        else
        {
            curPage--;
        }
        // A turn is allowed only onto a full page. With 9 ids, moving from page 2 to 3 gives
        // (3+1)*3 = 12 > 9, so the result is false.
        if (curPage >= 0 && (curPage+1) * 3 <= pageList.Count)
        {
            result = true;
        }
        else
        {
            result = false;
        }
        // Clamping undoes an out-of-range step, so curPage stays valid even when false is
        // returned. InitInfo always leaves at least three ids, so the upper bound is never below
        // 0.
        curPage = Mathf.Clamp(curPage, 0, pageList.Count / 3 - 1);

        // Arrows appear only for mouse and keyboard: left is hidden on the first page and right on
        // the last.
        if (InputDeviceDetector.Instance.CurDevice == InputDevice.MouseKeyboard && !infoUI.activeSelf)
        {
            leftBtn.SetActive(curPage != 0);
            rightBtn.SetActive((curPage + 1) * 3 < pageList.Count);
        }
        else
        {
            leftBtn.SetActive(false);
            rightBtn.SetActive(false);
        }
        
        return result;
    }

    public void HideInfo(object[] objs)
    {
        // Closes the panel through ShowInfo(-1), and only when the panel is open.
        if (infoUI.gameObject.activeSelf)
        {
            ShowInfo(-1);
        }
    }

    public void ShowInfo(int index)
    {
        // A negative index closes the detail panel and restores the book and arrows; indexes 0 to
        // 2 select a slot on the current page.
        if (index < 0)
        {
            arrKeyTip.gameObject.SetActive(true);
            page.gameObject.SetActive(true);
            infoUI.gameObject.SetActive(false);
            if (InputDeviceDetector.Instance.CurDevice == InputDevice.MouseKeyboard)
            {
                leftBtn.SetActive(curPage != 0);
                rightBtn.SetActive((curPage + 1) * 3 < pageList.Count);
            }
            else
            {
                leftBtn.SetActive(false);
                rightBtn.SetActive(false);
            }
            return;
        }
        Debug.Log("===>>>" + (curPage * 3 + index));
        // For the placeholder slot, nothing happens until a home name is set. Then a purchase is
        // offered if no advert exists; otherwise a banner is shown.
        if (GetIndexId(curPage, index) == LeaseId)
        {
            if (!Module<HomeModule>.Self.HomeNameSet)
            {
                UIUtils.ShowTips(Tips_Type.Normal, TextMgr.GetStr(101065), 2);
                return;
            }
            if (Module<NewsstandMgr>.Self.AdvertisementID == 0)
            {
                var gold = OtherConfig.Self.AdvertisementCostGold;
                string data = string.Format(TextMgr.GetStr(101001), gold);
                // BuyAds is passed as the dialog's action, and the dialog message is dispatched on
                // a timer after 0.1 seconds.
                MessageManager.Instance.Dispatch("ChoiceTipsUI", new object[] { new Action(BuyAds), null,null,null, data, false }, DispatchType.TIMER, 0.1f);
            }
            else
            {
                MessageManager.Instance.Dispatch("BannerTips", new object[] { 0, TextMgr.GetStr(101002), 1.5f, false }, DispatchType.IMME,2);
            }
            return;
        }
        arrKeyTip.gameObject.SetActive(false);
        var content = NewsstandContent.GetNewsstandContentById(pageList[curPage * 3 + index]);

        infoTitle.text = TextMgr.GetStr(content.TitleID);
        infoBody.text = TextMgr.GetStr(content.BodyID);
        infoBody.gameObject.SetActive(true);
        // Resetting normalizedTime before enabling the tween replays the panel animation from its
        // start every time it opens.
        infoTw.normalizedTime = 0;
        infoTw.enabled = true;
        infoUI.gameObject.SetActive(true);
        leftBtn.SetActive(false);
        rightBtn.SetActive(false);
        page.gameObject.SetActive(false);
    }

    private void BuyAds()
    {
        var gold = OtherConfig.Self.AdvertisementCostGold;
        // The balance is checked at confirmation time, so gold spent after the dialog opened is
        // taken into account.
        if (Module<Player>.Self.bag.Money >= gold)
        {
            Module<Player>.Self.bag.Money -= gold;
            var span = Module<TimeManager>.Self.DateTime - new Fenbemex.GameDateTime();
            // The advert is stored with the same day measure that InitInfo compares against
            // AdvertisementDays when the list is built.
            Module<NewsstandMgr>.Self.AddAdvertisement(AdvertisementId, (int)span.TotalDays);
        }
        else
        {
            UIUtils.ShowTips(Tips_Type.Normal, TextMgr.GetStr(201384), 2);
        }
    }

    public void ExitNewsstand()
    {
        UIStateMgr.Instance.PopState(false);
    }
}
