/*
 * Tracks which plugin ids are active and pushes their state to registered targets, each of which
 * names the ids it cares about. Registration reports all of a target's ids at once.
 * SetPluginActive reports only real changes, and only to targets that list that id. Init and load
 * report every listed id to every target. The active set is saved as a count followed by the ids.
 */
using System.Collections.Generic;
using System.IO;
using Cyrivan.ArchiveNs;

namespace Cyrivan
{
    /// <summary>
    /// The home's plugins (upgrades fitted in the home plugin screen) by id, on or off, kept in
    /// the save. A target registered here hears of the state of each plugin id it names, at
    /// once and whenever it changes.
    /// </summary>
    public class HomePluginMgr : ArchivableModule<HomePluginMgr>
    {
        HashSet<int> activePlugins = new HashSet<int>();
        List<IHomePluginEffectTarget> targets = new List<IHomePluginEffectTarget>();

        protected override void OnInit()
        {
            base.OnInit();
            activePlugins.Clear();
            // After the reset, every registered target hears each of its ids reported as inactive.
            TellAll();
        }

        public void RegistTarget(IHomePluginEffectTarget target)
        {
            // A repeated registration is ignored and brings no second report.
            if (targets.Contains(target))
                return;
            targets.Add(target);
            foreach (int id in target.GetTargetEffectPluginIds())
                target.PluginIdStateChange(id, activePlugins.Contains(id));
        }

        public void UnregistTarget(IHomePluginEffectTarget target)
        {
            targets.Remove(target);
        }

        public bool IsPluginActive(int id)
        {
            return activePlugins.Contains(id);
        }

        public void SetPluginActive(int id, bool active)
        {
            // HashSet.Add and Remove return false when nothing changed, for example when
            // activating an id that is already on, and then no target is told.
            if (active ? !activePlugins.Add(id) : !activePlugins.Remove(id))
                return;
            // Iterating over a copy lets a target register or unregister from inside its callback
            // without disturbing the loop.
            foreach (IHomePluginEffectTarget target in targets.ToArray())
            {
                if (target.GetTargetEffectPluginIds().Contains(id))
                    target.PluginIdStateChange(id, active);
            }
        }

        void TellAll()
        {
            foreach (IHomePluginEffectTarget target in targets.ToArray())
            {
                foreach (int id in target.GetTargetEffectPluginIds())
                    target.PluginIdStateChange(id, activePlugins.Contains(id));
            }
        }

        protected override void Serialize(BinaryWriter w)
        {
            w.Write(activePlugins.Count);
            foreach (int id in activePlugins)
                w.Write(id);
        }

        protected override void Deserialize(BinaryReader r)
        {
            activePlugins.Clear();
            int count = r.ReadInt32();
            for (int i = 0; i < count; i++)
                activePlugins.Add(r.ReadInt32());
            // After a load replaces the set, every target hears the state of each id it lists.
            TellAll();
        }
    }
}
