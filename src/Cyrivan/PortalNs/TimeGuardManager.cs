using System.Collections.Generic;
using Cyrivan.ModuleNs;

namespace Cyrivan.PortalNs
{
    /// <summary>
    /// The scenes' opening hours ("Time_Guard" table), read at load.
    /// </summary>
    [ModuleRequire(typeof(TimeManager))]
    public class TimeGuardManager : Module<TimeGuardManager>
    {
        private Dictionary<string, TimeGuard> guards = new Dictionary<string, TimeGuard>();

        protected override void OnLoad()
        {
            base.OnLoad();
            guards.Clear();
            foreach (TimeGuard guard in DbReader.Read<TimeGuard>(LocalDb.cur.ReadFullTable("Time_Guard")))
            {
                guards[guard.sceneName] = guard;
            }
        }

        /// <summary>
        /// Null for a scene open at all hours.
        /// </summary>
        public TimeGuard GetTimeGuard(string sceneName)
        {
            TimeGuard guard;
            guards.TryGetValue(sceneName ?? string.Empty, out guard);
            return guard;
        }
    }
}
