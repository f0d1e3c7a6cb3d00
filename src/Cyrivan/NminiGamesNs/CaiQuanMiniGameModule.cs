using System.Collections.Generic;
using Cyrivan.ModuleNs;

namespace Cyrivan.NminiGamesNs
{
    /// <summary>
    /// Rock-paper-scissors with villagers: each villager plays once a game day.
    /// </summary>
    [ModuleRequire(typeof(TimeManager))]
    public class CaiQuanMiniGameModule : Module<CaiQuanMiniGameModule>
    {
        /// <summary>
        /// Villager id to the world day (DayOfWorld) of the last game.
        /// </summary>
        readonly Dictionary<int, int> playedDays = new Dictionary<int, int>();

        public bool CheckCanDo(int npcId)
        {
            int day;
            return !playedDays.TryGetValue(npcId, out day) || day != Module<TimeManager>.Self.DateTime.DayOfWorld;
        }

        public void SetPlayed(int npcId)
        {
            playedDays[npcId] = Module<TimeManager>.Self.DateTime.DayOfWorld;
        }

        protected override void OnInit()
        {
            base.OnInit();
            playedDays.Clear();
        }
    }
}
