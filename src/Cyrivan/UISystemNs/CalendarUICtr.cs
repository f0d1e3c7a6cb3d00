/*
 * Shows a month calendar for the game world, where the player can page through months and see NPC
 * birthdays, festivals and a scheduled engagement on each day. OnEnable resets the viewed year and
 * month to the current game date and calls FreshPage. FreshPage rebuilds allDates, one DateInfo
 * per grid icon with day d at index d - 1. It lets FreshBirthday, FreshFestival and
 * FreshEngagement fill that list, then has SetDateInfo push the icons to each cell. FreshDateInfo
 * draws the selected day's entry rows, the weather and the header text, and is called both from
 * FreshPage and from the grid's OnSelectIcon event. Month paging comes through NextMonth, either
 * called directly or as a "UIBasePage" message, and every change ends in FreshPage.
 */
using Cyrivan.Conversations;
using Cyrivan.EG;
using Cyrivan.Festival;
using Cyrivan.FavorSystemNs;
using Cyrivan.InputSolutionNs;
using Cyrivan.ModuleNs;
using Cyrivan.NpcRepositoryNs;
using Cyrivan.UISystemNs.Grid;
using Cyrivan.Operate;
using Cyrivan.WeatherNs;
using System.Collections.Generic;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Cyrivan.AudioNs;
using Fenbemex;
using Cyrivan.ActorNs;
using Cyrivan.MessageSystem;

namespace Cyrivan.UISystemNs
{
    public class CalendarUICtr : MonoBehaviour
    {
        public enum ActiveType
        {
            Birthday,
            Festival
        }

        /// <summary>
        /// One icon-plus-text entry for a calendar day: the sprite goes into the grid cell and the
        /// description becomes a row in the detail panel.
        /// </summary>
        public class DateActive
        {
            public ActiveType activeType;
            public Sprite sprite;
            public string description;
            /// <summary>
            /// Loads the sprite from a resource path through UIUtils; FreshBirthday uses this
            /// constructor with an actor's icon path.
            /// </summary>
            public DateActive(ActiveType type, string spritePath, string desc)
            {
                var sp = UIUtils.GetSpriteByPath(spritePath);
                activeType = type;
                sprite = sp;
                description = desc;
            }

            public DateActive(ActiveType type, Sprite spriteIcon, string desc)
            {
                activeType = type;
                sprite = spriteIcon;
                description = desc;
            }
        }

        /// <summary>
        /// All entries for one day of the viewed month; allDates holds one of these per grid icon.
        /// </summary>
        public class DateInfo
        {
            public List<DateActive> allActives;
            public DateInfo()
            {
                allActives = new List<DateActive>();
            }
        }

        /// <summary>
        /// Rebuilt from scratch by every FreshPage; the fillers and FreshDateInfo index into it, so
        /// it must exist before any of them run.
        /// </summary>
        List<DateInfo> allDates;
        [SerializeField]
        GridPage page;
        [SerializeField]
        TextMeshProUGUI dateText;
        [SerializeField]
        Image weather;
        /// <summary>
        /// Indexed by the integer value of the current weather state, so the array order must
        /// follow that enum.
        /// </summary>
        [SerializeField]
        Sprite[] weatherIcon;
        [SerializeField]
        List<SeasonObjs> seasonObjs;
        [SerializeField]
        GameObject dateInfoParent;
        [SerializeField]
        GameObject infoPrefab;
        /// <summary>
        /// Detail rows spawned by the last FreshDateInfo call and destroyed by the next one.
        /// </summary>
        List<GameObject> infos;
        [SerializeField]
        CommunicateChoiceIconAsset communicateIconAsset;

        /// <summary>
        /// Year and month being viewed, which can differ from the game date; curDay is the selected
        /// day shown in the header.
        /// </summary>
        int curYear;
        int curMonth;
        int curDay;

        /// <summary>
        /// An NPC's birthday is listed only when the player's relationship with that NPC compares
        /// at or above this level.
        /// </summary>
        const FavorRelationshipId birthDayDisplayValue = FavorRelationshipId.Friend;

        /// <summary>
        /// Inspector pairing of a season with the background objects shown for it.
        /// </summary>
        [System.Serializable]
        class SeasonObjs
        {
            public Season season;
            [SerializeField]
            GameObject[] objs;

            public void SetActive(bool active)
            {
                foreach (var item in objs)
                {
                    item.SetActive(active);
                }
            }
        }

        /// <summary>
        /// Hides every season background, so FreshSeasonBgAnim is the only place that turns one on.
        /// </summary>
        void Awake()
        {
            foreach (var item in seasonObjs)
            {
                item.SetActive(false);
            }
        }

        /// <summary>
        /// Each opening starts from the game's current month rather than the month last viewed.
        /// </summary>
        void OnEnable()
        {
            curYear = Module<TimeManager>.Self.Year;
            curMonth = Module<TimeManager>.Self.Month;
            FreshPage();
            // The input solution pushed here is popped in OnDisable, so the two calls must stay
            // paired.
            Module<InputSolutionModule>.Self.Push(Cyrivan.InputSolutionNs.SolutionType.MainMenu);
            // The message subscription and the icon-selection hook are both undone in OnDisable,
            // so reopening the panel does not stack handlers.
            MessageManager.Instance.Subscribe("UIBasePage", NextMonth);
            page.OnSelectIcon += FreshDateInfo;
            FreshSeasonBgAnim();
        }

        /// <summary>
        /// Steps the viewed month by one and wraps the year. Going forward from month MonthPerYear
        /// gives month 1 of the next year, and going back from month 1 gives month MonthPerYear of
        /// the previous year. Going back from month 1 of year 1 changes nothing, but the sound
        /// still plays and the page is still rebuilt.
        /// </summary>
        public void NextMonth(bool next)
        {
            Module<AudioModule>.Self.PlayEffect2D(65);
            if (next)
            {
                if (curMonth < GameDateStandard.Instance.MonthPerYear)
                {
                    curMonth += 1;
                }
                else
                {
                    curYear += 1;
                    curMonth = 1;
                }
            }
            else
            {
                if (curMonth > 1)
                {
                    curMonth -= 1;
                }
                else if (curYear > 1)
                {
                    curYear -= 1;
                    curMonth = GameDateStandard.Instance.MonthPerYear;
                }
            }

            FreshPage();
        }

        /// <summary>
        /// Fills the header from a localized format with year, month and curDay, then appends two
        /// spaces and the localized name of the viewed month's season. A season outside the four
        /// cases leaves only the date.
        /// </summary>
        void FreshInfo()
        {
            dateText.text = string.Format(TextMgr.GetStr(100337), curYear, curMonth, curDay);
            var season = TimeManager.GetSeasonByMonth(curMonth);
            string seasonText = string.Empty;
            switch (season)
            {
                case Season.Spring:
                    seasonText = TextMgr.GetStr(100339);
                    break;
                case Season.Summer:
                    seasonText = TextMgr.GetStr(100340);
                    break;
                case Season.Autumn:
                    seasonText = TextMgr.GetStr(100341);
                    break;
                case Season.Winter:
                    seasonText = TextMgr.GetStr(100342);
                    break;
                default:
                    break;
            }
            dateText.text = dateText.text + "  " + seasonText;
        }

        /// <summary>
        /// Message entry point: the first argument is an int, and a positive value pages forward
        /// while zero or a negative value pages back.
        /// </summary>
        void NextMonth(object[] obj)
        {
            bool next = (int)obj[0] > 0;
            NextMonth(next);
        }

        /// <summary>
        /// Follows the game's current season, not the viewed month's, so paging through months
        /// never changes the background. It returns early when the matching set is already active;
        /// otherwise it hides the old set and shows the matching one. If no entry matches, no
        /// background is shown.
        /// </summary>
        void FreshSeasonBgAnim()
        {
            if (curSeasonObj != null)
            {
                if (curSeasonObj.season == Module<TimeManager>.Self.SeasonPhase)
                {
                    return;
                }
                else
                {
                    curSeasonObj.SetActive(false);
                }
            }
            curSeasonObj = seasonObjs.Find(o => o.season == Module<TimeManager>.Self.SeasonPhase);
            if (curSeasonObj != null)
            {
                curSeasonObj.SetActive(true);
            }
        }

        SeasonObjs curSeasonObj;
        /// <summary>
        /// Order matters here. allDates is recreated first, then the day cells are numbered and
        /// today's marker is set, then the default selection is made. The three fillers add entries
        /// next, and SetDateInfo copies their sprites into the cells last.
        /// </summary>
        void FreshPage()
        {
            allDates = new List<DateInfo>();
            for (int i = 0; i < page.allIcons.Count; i++)
            {
                allDates.Add(new DateInfo());
                var date = page.allIcons[i] as GridCalender;
                date.dateText.text = (i + 1).ToString();
                // Only today's cell in the viewed month gets the marker; the curDay written here
                // is overwritten when FreshDateInfo runs.
                if (Module<TimeManager>.Self.Day == i + 1 && Module<TimeManager>.Self.Year == curYear && Module<TimeManager>.Self.Month == curMonth)
                {
                    date.curDate.gameObject.SetActive(true);
                    curDay = i + 1;
                }
                else
                {
                    date.curDate.gameObject.SetActive(false);
                    curDay = 1;
                }
            }
            // In the current month, selection starts on today, so day 5 selects icon 4; in any
            // other month it starts on day 1. A UguiSetFirstSelect must sit on this GameObject.
            if (Module<TimeManager>.Self.Year == curYear && Module<TimeManager>.Self.Month == curMonth)
            {
                GetComponent<UguiSetFirstSelect>().SetFirst(page.allIcons[Module<TimeManager>.Self.Day - 1].selectableBg);
                // allDates is still empty at this point, so this call only resets the rows,
                // weather and header; the last call in FreshPage shows the entries.
                FreshDateInfo(Module<TimeManager>.Self.Day - 1);
            }
            else
            {
                GetComponent<UguiSetFirstSelect>().SetFirst(page.allIcons[0].selectableBg);
                FreshDateInfo(0);
            }


            FreshBirthday();
            FreshFestival();
            FreshEngagement();


            for (int i = 0; i < page.allIcons.Count; i++)
            {
                SetDateInfo(allDates[i], i);
            }

            GetComponent<UguiSetFirstSelect>().SelectFirst(false);
            // Detail panel shows the day selected above.
            FreshDateInfo(Module<TimeManager>.Self.Year == curYear && Module<TimeManager>.Self.Month == curMonth ? Module<TimeManager>.Self.Day - 1 : 0);
        }


        /// <summary>
        /// Adds a birthday entry for each NPC that has a favor record, meets birthDayDisplayValue
        /// and has a birthday in the viewed month. The year is not compared, so birthdays repeat
        /// every year. An NPC without actor info is logged and skipped, and each entry goes in at
        /// index Birthday.Day - 1.
        /// </summary>
        void FreshBirthday()
        {
            var allNpcs = Module<NpcRepository>.Self.NpcInstanceDatas;
            for (int i = 0; i < allNpcs.Count; i++)
            {
                if (!Module<FavorManager>.Self.IsContainFavorObject(allNpcs[i].id))
                {
                    continue;
                }
                // A negative comparison means the relationship is below the display threshold.
                if (FavorRelationshipUtil.GetRelationShip(allNpcs[i].id).CompareFavorRelation(birthDayDisplayValue) < 0)
                {
                    continue;
                }
                if (allNpcs[i].Birthday.Month == curMonth)
                {
                    var actInfo = Module<ActorMgr>.Self.GetActorInfo(allNpcs[i].actorId);
                    if (actInfo == null)
                    {
                        Debug.LogError(allNpcs[i].actorId);
                        continue;
                    }
                    string icon = actInfo.icon;

                    if (allNpcs[i].HasBirthday())
                    {
                        allDates[allNpcs[i].Birthday.Day - 1].allActives.Add(new DateActive(ActiveType.Festival, icon, string.Format(TextMgr.GetStr(100375), TextMgr.GetStr(allNpcs[i].nameID))));
                    }
                }
            }
        }

        /// <summary>
        /// For each festival, both dates are first shifted by CorrectDate, then x is compared as
        /// the month and y used as the day. When the start month equals the viewed month, every day
        /// from the start day through the end day gets an entry; if the end falls in another month,
        /// entries run through day 28. Example: start (2, 10) and end (2, 12) while viewing month 2
        /// fill indices 9, 10 and 11.
        /// </summary>
        void FreshFestival()
        {
            var allFesti = Module<FestivalMgr>.Self.asset.festivals;
            for (int i = 0; i < allFesti.Count; i++)
            {
                Vector3 startDate = CorrectDate(allFesti[i].startDate);
                Vector3 endDate = CorrectDate(allFesti[i].endDate);
                // Because float.Epsilon is so small, this pair of bounds amounts to an equality
                // test between the float month and curMonth.
                if (startDate.x + float.Epsilon <= curMonth && startDate.x - float.Epsilon >= curMonth)
                {
                    int endDay;
                    if (endDate.x + float.Epsilon <= curMonth && endDate.x - float.Epsilon >= curMonth)
                    {
                        endDay = Mathf.RoundToInt(endDate.y);
                    }
                    else
                    {
                        endDay = 28;
                    }
                    for (int j = (int)startDate.y - 1; j < endDay; j++)
                    {
                        allDates[j].allActives.Add(new DateActive(ActiveType.Festival, allFesti[i].texture, TextMgr.GetStr(allFesti[i].nameId)));
                    }
                }
            }
        }

        /// <summary>
        /// When z is below 4, moves the date back by one day. For example, (3, 10) becomes (3, 9),
        /// (2, 1) becomes (1, 28), and (1, 1) wraps to (4, 28). With z at 4 or more the date comes
        /// back unchanged. Vector3 is a struct, so the caller's value is not modified.
        /// </summary>
        Vector3 CorrectDate(Vector3 targetDate)
        {
            if (targetDate.z < 4)
            {
                if (targetDate.y == 1)
                {
                    targetDate.x--;
                    if (targetDate.x < 1)
                    {
                        targetDate.x = 4;
                    }
                    targetDate.y = 28;
                }
                else
                {
                    targetDate.y--;
                }
            }
            return targetDate;
        }

        /// <summary>
        /// Adds at most one entry, for the current engagement, and only when its begin time falls
        /// in the viewed year and month. The description has three lines: a localized line naming
        /// the NPC, the place, and the time span, so 9:05 to 13:30 prints as 09:05~13:30. The icon
        /// is the Engagement choice sprite when IsDate is true for that NPC, and the Play sprite
        /// otherwise.
        /// </summary>
        void FreshEngagement()
        {
            if (Module<EGMgr>.Self.IsEngagement())
            {
                GameDateTime datTime = Module<EGMgr>.Self.GetBeginTimeer();
                if (datTime.Month == curMonth && datTime.Year == curYear)
                {
                    int npcId = Module<EGMgr>.Self.GetNpcID();
                    bool isDate = Module<EGMgr>.Self.IsDate(npcId);
                    StringBuilder des = new StringBuilder();
                    des.AppendLine(string.Format(TextMgr.GetStr(102090), TextMgr.GetStr(Module<NpcRepository>.Self.GetNpcData(npcId).nameID)));
                    des.AppendLine(Module<EGMgr>.Self.GetDatePlace());
                    GameDateTime beginTimer = Module<EGMgr>.Self.GetBeginTimeer();
                    GameDateTime finishTimer = Module<EGMgr>.Self.GetFinishTimer();
                    des.AppendLine(string.Format("{0:00}:{1:00}~{2:00}:{3:00}", beginTimer.Hour, beginTimer.Minute, finishTimer.Hour, finishTimer.Minute));
                    allDates[datTime.Day - 1].allActives.Add(new DateActive(ActiveType.Festival, isDate? communicateIconAsset.GetSprite(ChoiceType.Engagement): communicateIconAsset.GetSprite(ChoiceType.Play), des.ToString()));
                }
            }
        }

        /// <summary>
        /// Shows the entries for grid index index, which is day index + 1. It destroys the previous
        /// rows, spawns one infoPrefab per entry under dateInfoParent, and shows the weather icon
        /// only when that day is today. It then records curDay and rewrites the header. index must
        /// be within allDates.
        /// </summary>
        void FreshDateInfo(int index)
        {
            if (infos != null && infos.Count != 0)
            {
                for (int i = 0; i < infos.Count; i++)
                {
                    Destroy(infos[i]);
                }
            }
            infos = new List<GameObject>();
            for (int i = 0; i < allDates[index].allActives.Count; i++)
            {
                GameObject go = GameUtils.AddChild(dateInfoParent, infoPrefab, false);
                var info = go.GetComponent<GridCalendarInfo>();
                info.text.text = allDates[index].allActives[i].description;
                infos.Add(go);
            }
            if (Module<TimeManager>.Self.Day == index + 1 && Module<TimeManager>.Self.Year == curYear && Module<TimeManager>.Self.Month == curMonth)
            {
                weather.sprite = weatherIcon[(int)Module<WeatherModule>.Self.CurWeatherState];
                weather.gameObject.SetActive(true);
            }
            else
            {
                weather.gameObject.SetActive(false);
            }
            curDay = index + 1;
            FreshInfo();
        }

        /// <summary>
        /// Passes the day's entry sprites to its grid cell in entry order; a day with no entries
        /// gets an empty array.
        /// </summary>
        void SetDateInfo(DateInfo info, int index)
        {
            var date = page.allIcons[index] as GridCalender;
            List<Sprite> sps = new List<Sprite>();
            for (int i = 0; i < info.allActives.Count; i++)
            {
                sps.Add(info.allActives[i].sprite);
            }
            date.SetCalenderInfo(sps.ToArray());
        }

        void OnDisable()
        {
            // Pop is skipped when the module instance is null.
            if (Module<InputSolutionModule>.Self != null)
            {
                Module<InputSolutionModule>.Self.Pop();
            }
            page.OnSelectIcon -= FreshDateInfo;
            MessageManager.Instance.Unsubscribe("UIBasePage", NextMonth);
        }
    }
}
