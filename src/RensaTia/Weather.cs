/*
 * Passes weather module changes to scripts. The proxy emits the new WeatherState, and the Event
 * compares it as an int with the configured value, where -1 means any weather.
 */
using MiraFen;
using Cyrivan.ModuleNs;
using Cyrivan.WeatherNs;

namespace RensaTia
{
    [EventProxyAttribute("WeatherChange")]
    public class EWeatherChangeProxy : EventProxy
    {
        public EWeatherChangeProxy()
        {

        }

        public override bool Subscribe()
        {
            Module<WeatherModule>.Self.WeatherChangeEvent += weatherChange;
            return true;
        }

        void weatherChange(WeatherState state)
        {
            Emit(state);
        }

        public override void Unsubscribe()
        {
            Module<WeatherModule>.Self.WeatherChangeEvent -= weatherChange;
        }

    }

    [EventAttribute("WeatherChange")]
    public class EWeatherChange : Event
    {
        public EWeatherChange()
        {

        }

        public override bool Filter(params object[] param)
        {
            // The variable key is the full type name string, not a short field name.
            int state = Util.GetVarRefOrValue(mInfo, "Cyrivan.WeatherNs.WeatherState", VarValue.EType.Int, mTrigger).GetInt();
            if (state == -1)
            {
                return true;
            }
            // For example, a configured 2 matches only an emitted state whose int value is 2.
            if (state == (int)param[0])
            {
                return true;
            }
            return false;
        }
    }

} 
