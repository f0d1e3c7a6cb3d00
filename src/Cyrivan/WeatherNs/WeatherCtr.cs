/*
 * Awake makes sure the sky object exists with an Executor and a WindSimulator, adding whatever is
 * missing. It also starts listening for "ChangePlayer" to learn which transform to follow. Every
 * frame, Update gives the sky the game time as a fraction of a day and moves to the followed
 * transform. While auto weather is on, Update also calls SetWeather once per new game day with
 * that day's weather from WeatherModule. SetWeather maps a weather state onto the executor's wet,
 * snow, cloud and thunder settings, then raises WeatherChangedEvent.
 */
using System;
using Cyrivan.MessageSystem;
using Cyrivan.ModuleNs;
using UnityEngine;

namespace Cyrivan.WeatherNs
{
    /// <summary>
    /// The weather object ("TorroLinironment"): holds the sky (torroLinObj with its Executor) and
    /// the wind, moves the sky's clock with the game's, and rolls each new day's weather while auto
    /// weather is on. The sky follows the player.
    /// </summary>
    public class WeatherCtr : MonoBehaviour
    {
        public GameObject torroLinObj;

        public Action<WeatherState> WeatherChangedEvent;

        private TorroLin.Executor executor;
        private TorroLin.WindSimulator wind;
        private Transform follow;
        private float secondsPerDay;
        private bool autoWeather = true;
        /// <summary>
        /// -1 makes the first Update with a day count of 0 or more roll the weather.
        /// </summary>
        private int weatherDay = -1;

        public WeatherState CurWeatherState { get; private set; }

        public TorroLin.WindSimulator Wind
        {
            get { return wind; }
        }

        void Awake()
        {
            if (torroLinObj == null)
            {
                torroLinObj = new GameObject("TorroLin");
                torroLinObj.transform.SetParent(transform, false);
            }
            executor = torroLinObj.GetComponent<TorroLin.Executor>();
            if (executor == null)
            {
                executor = torroLinObj.AddComponent<TorroLin.Executor>();
            }
            wind = torroLinObj.GetComponent<TorroLin.WindSimulator>();
            if (wind == null)
            {
                wind = torroLinObj.AddComponent<TorroLin.WindSimulator>();
            }
            MessageManager.Instance.Subscribe("ChangePlayer", OnChangePlayer);
        }

        void OnDestroy()
        {
            MessageManager.Instance.Unsubscribe("ChangePlayer", OnChangePlayer);
        }

        void OnChangePlayer(object[] args)
        {
            // An argument that is not a Transform gives null, which stops the following.
            follow = args[0] as Transform;
        }

        /// <summary>
        /// Real seconds of one game day (the sky's day length).
        /// </summary>
        public void SetSecondsPerDay(float seconds)
        {
            // Starts at 0 and is the divisor in Update, so it must be set before Update runs with
            // a TimeManager.
            secondsPerDay = seconds;
        }

        public void TurnOff()
        {
            torroLinObj.SetActive(false);
        }

        public void TurnOn()
        {
            torroLinObj.SetActive(true);
        }

        public void SetWeather(WeatherState weather)
        {
            CurWeatherState = weather;
            executor.WetCoef = weather == WeatherState.RainDay ? 1 : 0;
            // Heavy snow gives 1, snow 0.5, anything else 0.
            executor.SnowStrength = weather == WeatherState.HeavySnowDay ? 1 : weather == WeatherState.SnowDay ? 0.5f : 0;
            // The cloud preset is the weather's enum value.
            executor.CloudIndex = (int)weather;
            executor.Thunder = weather == WeatherState.RainDay && OptionNs.OptionsMgr.Instance.ShowThunder;
            if (WeatherChangedEvent != null)
            {
                WeatherChangedEvent(weather);
            }
        }

        public void StopAutoWeather()
        {
            // The current weather stays as it is.
            autoWeather = false;
        }

        /// <summary>
        /// The day's weather is rolled again at once.
        /// </summary>
        public void StartAutoWeather()
        {
            autoWeather = true;
            weatherDay = -1;
        }

        void Update()
        {
            TimeManager time = Module<TimeManager>.Self;
            if (time == null)
            {
                return;
            }
            // Example: 43200 seconds into the day with secondsPerDay 86400 gives 0.5.
            executor.SetTimeOfDay((float)(time.DateTime.TimeOfDay.TotalSeconds / secondsPerDay));
            if (follow != null)
            {
                // The sky moves along only when it is a child of this object, as the one Awake
                // creates is.
                transform.position = follow.position;
            }
            // Whole days since the default game date, truncated; any change in this count rolls
            // new weather.
            int day = (int)(time.DateTime - default(Fenbemex.GameDateTime)).TotalDays;
            if (autoWeather && day != weatherDay)
            {
                weatherDay = day;
                SetWeather(Module<WeatherModule>.Self.GetWeatherOfDay(time.SeasonPhase, time.Day, time.Month, time.Year));
            }
        }
    }
}
