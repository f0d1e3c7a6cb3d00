/*
 * Fills one newspaper page. On Start it shows the first day of the current game month with its
 * weekday, the month name, and a weather icon picked by the newsstand manager's weather state.
 * SetInfo takes content ids and fills three item slots: the first slot gets the large picture and
 * the others get the small one.
 */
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

public class NewsstandPageUICtr : MonoBehaviour
{
    [Header("News")]
    [SerializeField]
    private Image bg;
    [SerializeField]
    private Sprite[] weatherIcons;
    [SerializeField]
    private Image weatherIMG;
    [SerializeField]
    private TextMeshProUGUI monthText;
    [SerializeField]
    private TextMeshProUGUI dayText;
    [SerializeField]
    private NewsstandItemUI[] news;

    void Start()
    {
        // The day is fixed at 1, so the page shows the first of the current month and not today's
        // date.
        var time = new Fenbemex.GameDateTime(Module<TimeManager>.Self.Year, Module<TimeManager>.Self.Month, 1);
        dayText.text = time.Day + ".\n" + ((DayOfWeek)time.DayOfWeek).ToString();
        monthText.text = TextConst.MonthName[time.Month];
        // WeatherState is used directly as an index into weatherIcons, so each state value needs
        // an icon at that position.
        weatherIMG.sprite = weatherIcons[Module<NewsstandMgr>.Self.WeatherState];
    }

    public void SetInfo(params int[] contentId)
    {
        // Exactly three ids are read, so callers pass at least three and news must hold at least
        // three slots; any extra ids are ignored.
        for (int i = 0; i < 3; i++)
        {
            NewsstandContent content = NewsstandContent.GetNewsstandContentById(contentId[i]);
            SetItem(news[i], content, i==0);
        }
    }

    private void SetItem(NewsstandItemUI item, NewsstandContent content,bool isMax=false)
    {
        Sprite picSmall = null;
        if (isMax)
        {
            picSmall = ResManager.LoadSprite(content.PicMaxPath);
        }
        else
        {
            picSmall = ResManager.LoadSprite(content.PicPath);
        }
        
        // If the sprite fails to load, the slot keeps its previous sprite instead of going blank.
        if (picSmall != null)
        {
            item.headPic.sprite = picSmall;
        }
        item.title.text = TextMgr.GetStr(content.TitleID);
        item.body.text = TextMgr.GetStr(content.BodyID);
    }
}
