/*
 * Picks a weather for each game day and forwards weather control to a WeatherCtr created on load.
 * GetWeatherOfDay seeds a weighted pick from the season's week weights with the date, the actor
 * name and a saved per-save seed, then lets WeatherConfig override it. ApplyState switches the
 * controller off or on from the combined turn-off sources, after AddTurnOff and after each scene
 * load.
 */
using Cyrivan;
using Cyrivan.ModuleNs;
using Cyrivan.ArchiveNs;
using Cyrivan.ScenarioNs;
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using Cyrivan.CameraSystemNs;

namespace Cyrivan.WeatherNs
{
    [ModuleRequire(typeof(CameraManagerLoader), typeof(ScenarioModule), typeof(Player))]
    public class WeatherModule : ArchivableModule<WeatherModule>
    {
        /// <summary>
        /// Forwards to weatherCtr, so it is valid only after OnLoad.
        /// </summary>
        public Action<WeatherState> WeatherChangeEvent
        {
            get { return weatherCtr.WeatherChangedEvent; }
            set { weatherCtr.WeatherChangedEvent = value; }
        }

        public WeatherState CurWeatherState
        {
            get { return weatherCtr.CurWeatherState; }
        }

        public TorroLin.WindSimulator Wind
        {
            get { return weatherCtr.Wind; }
        }

        public GameObject TorroLinObj
        {
            get { return weatherCtr.torroLinObj; }
        }

        public bool IsTurnOff { get { return isTurnOff.Result; } }

        private WeatherCtr weatherCtr;
        private BoolLogic isTurnOff = new BoolLogicOr();
        // 天气随机种子，可以每个角色不一样
        private int weatherSeed = -1;

        public WeatherState GetWeatherOfDay(Season season, int day,int month,int year)
        {
            var weather = WeatherState.Sunny;
            try
            {
                //确定周期
                var weather0 = (day / 7) + 1;
                // Day 10 gives 10 / 7 + 1 = 2; day 28 onward gives 5, which is clamped to 4, so
                // late days reuse week four.
                var index = Mathf.Clamp(weather0, 0, 4);                //确定第几周的概率组合

                // Day 3, month 2, year 1 gives 10203; the actor name hash and weatherSeed then
                // vary it per character and per save.
                var seed = day + month * 100 + year * 10000;
                if (Module<Player>.Self != null)
                {
                    seed += Module<Player>.Self.ActorName.GetHashCode() + weatherSeed;
                }

                // The season's int value picks the table row, and the returned index is cast to
                // WeatherState.
                var weatherIndex  = WeatherData.GetWeather((int)season, index, seed);

                weather = (WeatherState)weatherIndex;

                // The config may replace the weather by ref for set dates; the value is returned
                // either way.
                if (WeatherConfig.Self.GetWeather(year, month, day, ref weather))
                {
                    return weather;
                }
            }
            catch (System.Exception e)
            {
                // On error the value assigned so far is returned, which is Sunny if the throw came
                // before the pick.
                Debug.LogError(e.Message);
            }
            return weather;
        }

        public void AddTurnOff(BoolLogic.IValue turnOff)
        {
            isTurnOff.Add(turnOff);
            ApplyState();
        }

        /// <summary>
        /// There is no ApplyState here; the change shows at the next ApplyState, such as the one
        /// after a scene load.
        /// </summary>
        public void RemoveTurnOff(BoolLogic.IValue turnOff)
        {
            isTurnOff.Remove(turnOff);
        }

        public void ApplyState()
        {
            if (IsTurnOff)
            {
                weatherCtr.TurnOff();
            }
            else
            {
                weatherCtr.TurnOn();
            }
        }

        #region FnScript
        public void SetWeather(WeatherState weather)
        {
            weatherCtr.SetWeather(weather);
        }

        public void StopAutoWeather()
        {
            weatherCtr.StopAutoWeather();
        }

        public void StartAutoWeather()
        {
            weatherCtr.StartAutoWeather();
        }
        #endregion

        #region Module Implements
        protected override void OnLoad()
        {
            base.OnLoad();
            // -1 means unset; Millisecond gives 0 to 999, so a set or loaded seed is kept.
            if(weatherSeed == -1)
            {
                weatherSeed = DateTime.Now.Millisecond;
            }
            var go = GameUtils.AddChild(null, "TorroLinironment", false);
            weatherCtr = go.GetComponent<WeatherCtr>();
            weatherCtr.SetSecondsPerDay(Fenbemex.GameDateStandard.Instance.TicksPerDay / Fenbemex.GameDateStandard.Instance.TicksPerSecond);
            Module<ScenarioModule>.Self.EndLoadEventor += OnSceneLoadEnd;
        }

        protected override void OnRelease()
        {
            base.OnRelease();
            Module<ScenarioModule>.Self.EndLoadEventor -= OnSceneLoadEnd;
        }

        private void OnSceneLoadEnd(ScenarioModule.Arg arg)
        {
            ApplyState();
        }
        #endregion

        #region Archivable Methods
        protected override void Serialize(BinaryWriter w)
        {
            w.Write(weatherSeed);
        }

        protected override void Deserialize(BinaryReader r)
        {
            weatherSeed = r.ReadInt32();
        }
        #endregion
    }
}
