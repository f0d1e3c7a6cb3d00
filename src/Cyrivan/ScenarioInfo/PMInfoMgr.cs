using System.Collections.Generic;
using Cyrivan.ModuleNs;

namespace Cyrivan.ScenarioInfo
{
    /// <summary>
    /// The scenes' named markers by name (PM_Point: the points). GetInfo gives the marker of the
    /// name if it is of the asked kind, else null.
    /// </summary>
    public class PMInfoMgr : Module<PMInfoMgr>
    {
        Dictionary<string, object> infos = new Dictionary<string, object>();

        protected override void OnLoad()
        {
            base.OnLoad();
            foreach (PMPoint point in DbReader.Read<PMPoint>(LocalDb.cur.ReadFullTable("PM_Point")))
            {
                infos[point.name] = point;
            }
        }

        public T GetInfo<T>(string name) where T : class
        {
            object info;
            if (name == null || !infos.TryGetValue(name, out info))
            {
                return null;
            }
            return info as T;
        }
    }
}
