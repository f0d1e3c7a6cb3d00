using Cyrivan.ModuleNs;

namespace Cyrivan.PortalNs
{
    /// <summary>
    /// The opening hours of a scene (a shop): from beginHour up to but not including endHour; an
    /// end before the begin runs over midnight.
    /// </summary>
    public class TimeGuard
    {
        [DbReader.DbField("SceneName", ',')]
        public string sceneName;
        [DbReader.DbField("BeginHour", ',')]
        public int beginHour;
        [DbReader.DbField("EndHour", ',')]
        public int endHour;

        public bool IsNowBetween()
        {
            int hour = Module<TimeManager>.Self.Hour;
            if (beginHour <= endHour)
            {
                return hour >= beginHour && hour < endHour;
            }
            return hour >= beginHour || hour < endHour;
        }
    }
}
