/*
 * Shows the game clock, the date, a season flower, a weather icon and a blinking mark while game
 * time is stopped, reading from TimeManager and WeatherModule. Time and date texts are rebuilt
 * only when the minute, hour, day or month changes, tracked in fields that start at -1. Weather
 * changes arrive through WeatherChangeEvent, subscribed in Start and removed in OnDestroy; each
 * one also rereads the season. The pause mark and its blink tween are set in Awake, then resynced
 * whenever Update sees the stop flag differ from the mark.
 */
using System;
using System.Collections.Generic;
using Cyrivan;
using Cyrivan.ModuleNs;
using UnityEngine;
using UnityEngine.UI;
using WhiteCat.Tween;

namespace Cyrivan.UISystemNs.PlayUI
{
    public class PlayUIEnviroInfo : MonoBehaviour
    {
        [SerializeField]
        Image weatherIcon;
        /// <summary>
        /// Indexed by the WeatherState value cast to int, so the list order must match that enum.
        /// </summary>
        [SerializeField]
        List<Sprite> iconList;

        [SerializeField]
        Image seaconFlower;
        /// <summary>
        /// Indexed by the Season value cast to int, so the list order must match that enum.
        /// </summary>
        [SerializeField]
        List<Sprite> flowerList;

        [SerializeField]
        TMPro.TextMeshProUGUI time;
        [SerializeField]
        TMPro.TextMeshProUGUI date;

        [SerializeField]
        GameObject timePauseMark;

        [SerializeField]
        Tweener timeBlinkTween;

        /// <summary>
        /// Read on each time change, so toggling it takes effect at the next minute or hour change.
        /// </summary>
        public bool twelveHoursFormat = false;

        WeatherNs.WeatherState curWeather;
        Season curSeason;
        /// <summary>
        /// -1 makes the first FreshInfo write both texts.
        /// </summary>
        int curMin = -1;
        int curHour = -1;
        int curDay = -1;
        int curMonth = -1;


        void Awake()
		{
            timePauseMark.SetActive(Module<TimeManager>.Self.TimeStoped);
            if(!Module<TimeManager>.Self.TimeStoped)
			{
                // Rewinds the blink to its start before disabling it, so the mark is not left
                // mid-blink while time runs.
                timeBlinkTween.normalizedTime = 0;
			}
            timeBlinkTween.enabled = Module<TimeManager>.Self.TimeStoped;
        }
        // Use this for initialization
        void Start()
        {
            InitWeather();
            FreshInfo();
            FreshSeason(Module<TimeManager>.Self.SeasonPhase);
        }

        void FreshWeather(WeatherNs.WeatherState state)
        {
            weatherIcon.sprite = iconList[(int)state];
            FreshSeason(Module<TimeManager>.Self.SeasonPhase);
        }

        void FreshSeason(Season season)
        {
            seaconFlower.sprite = flowerList[(int)season];
        }

        void InitWeather()
        {
            // On the first call these fields hold their enum defaults, so a match can skip a
            // branch; the unconditional FreshWeather below redraws both icons anyway.
            if (curSeason != Module<TimeManager>.Self.SeasonPhase)
            {
                curSeason = Module<TimeManager>.Self.SeasonPhase;
                FreshSeason(curSeason);
            }
            if (curWeather != Module<WeatherNs.WeatherModule>.Self.CurWeatherState)
            {
                curWeather = Module<WeatherNs.WeatherModule>.Self.CurWeatherState;
                FreshWeather(curWeather);
            }
            // The handler is added here and removed in OnDestroy, so the weather module keeps no
            // reference to this component after it is destroyed.
            Module<WeatherNs.WeatherModule>.Self.WeatherChangeEvent += FreshWeather;
            FreshWeather(Module<WeatherNs.WeatherModule>.Self.CurWeatherState);
        }

        void OnDestroy()
        {
            Module<WeatherNs.WeatherModule>.Self.WeatherChangeEvent -= FreshWeather;
        }

        void FreshInfo()
        {
            var date = Module<TimeManager>.Self.DateTime;
            if (date.Minute != curMin || date.Hour != curHour)
            {
                if (twelveHoursFormat)
                {
                    // 具体 AM PM 时间判断和现实世界略有不同(受国际化语言环境影响 在文化上有些时间使用的计时格式与欧美国家是不一样的)
                    // 目前英语语言环境下采用的是欧美当地的中午 11点59分 属于上午 为AM 12点整之后属于PM
                    // 但是某些文化下 认为中午 12点整属于上午 12点整后属于下午 因为两种语言环境目前还只是英文 所以按照当地的是英文的方式来计时
                    bool isAMTime = true;
                    int hour;
                    // Examples: hour 13 gives "01:05PM", hour 12 gives "12:00PM", hour 0 gives
                    // "12:30AM" and hour 11 gives "11:59AM".
                    if (date.Hour >= 12)
                    {
                        hour = date.Hour - 12;
                        if (hour == 0)
                            hour = 12;
                        isAMTime = false;
                    }
                    else
                    {
                        hour = date.Hour;
                        if (hour == 0)
                            hour = 12;
                    }
                    time.text = string.Format("{0}:{1}", hour.ToString("00"), date.Minute.ToString("00")) + (isAMTime ? "AM" : "PM");
                }
                else
                {
                    time.text = string.Format("{0}:{1}", date.Hour.ToString("00"), date.Minute.ToString("00"));
                }
                curMin = date.Minute;
                curHour = date.Hour;
            }
            if (date.Day != curDay || date.Month != curMonth)
            {
                // The day of week prints as its DayOfWeek enum name, so month 3, day 7 on a Monday
                // shows "3.7 Monday".
                this.date.text = string.Format("{0}.{1} {2}", date.Month, date.Day, (DayOfWeek)date.DayOfWeek);
                curDay = date.Day;
                curMonth = date.Month;
            }
        }

        // Update is called once per frame
        void Update()
        {
            FreshInfo();
            // Acts only when the stop flag differs from the mark, so the tween is not reset on
            // every frame.
            if(timePauseMark.activeSelf != Module<TimeManager>.Self.TimeStoped)
			{
                timePauseMark.SetActive(Module<TimeManager>.Self.TimeStoped);
                if (!Module<TimeManager>.Self.TimeStoped)
                {
                    timeBlinkTween.normalizedTime = 0;
                }
                timeBlinkTween.enabled = Module<TimeManager>.Self.TimeStoped;
            }

		}
    }
}
