using System;
using System.Collections.Generic;
using System.IO;
using Cyrivan.ArchiveNs;
using Cyrivan.ModuleNs;
using UnityEngine;

namespace Cyrivan.ScenarioNs
{
    /// <summary>
    /// A module keeping objects that each belong to a scenario: an object is active while its
    /// scenario is the current one and no load is under way. The objects added with archive go
    /// into the save, each after its scenario name. It listens to ScenarioModule, so it requires it
    /// (a subclass naming its own requires names ScenarioModule too).
    /// </summary>
    [ModuleRequire(typeof(ScenarioModule))]
    public abstract class ListScenarioObjectArchivableModule<T, U> : ArchivableModule<T> where T : class where U : class, IScenarioObject
    {
        private class Entry
        {
            public U item;
            public string scenarioName;
            public bool archive;
            public bool active;
        }

        private List<Entry> entries = new List<Entry>();

        protected override void OnLoad()
        {
            base.OnLoad();
            ScenarioModule.Self.BeginLoadEventor += OnScenarioLoad;
            ScenarioModule.Self.EndLoadEventor += OnScenarioLoad;
        }

        protected override void OnRelease()
        {
            ScenarioModule.Self.BeginLoadEventor -= OnScenarioLoad;
            ScenarioModule.Self.EndLoadEventor -= OnScenarioLoad;
            base.OnRelease();
        }

        /// <summary>
        /// Adds the item to the current scenario, archived.
        /// </summary>
        protected void Add(U item)
        {
            Add(item, ScenarioModule.Self.CurrentScenarioName, true);
        }

        protected void Add(U item, string scenarioName, bool archive)
        {
            Entry entry = new Entry { item = item, scenarioName = scenarioName, archive = archive };
            entries.Add(entry);
            item.OnScenarioNameChanged(scenarioName);
            entry.active = IsActive(scenarioName);
            item.OnScenarioActivate(entry.active);
        }

        protected void Remove(U item)
        {
            entries.RemoveAll(e => e.item == item);
        }

        protected U Find(Predicate<U> match)
        {
            Entry entry = entries.Find(e => match(e.item));
            return entry != null ? entry.item : null;
        }

        /// <summary>
        /// Puts the item at pos in another scenario.
        /// </summary>
        protected void MoveToScenario(U item, string scenarioName, Vector3 pos)
        {
            Entry entry = entries.Find(e => e.item == item);
            if (entry == null)
                return;
            entry.scenarioName = scenarioName;
            item.OnScenarioNameChanged(scenarioName);
            item.OnPos(pos);
            SetActive(entry, IsActive(scenarioName));
        }

        protected override void Serialize(BinaryWriter w)
        {
            List<Entry> archived = entries.FindAll(e => e.archive);
            w.Write(archived.Count);
            foreach (Entry e in archived)
            {
                IO.WriteNullableString(w, e.scenarioName);
                SerializeItem(e.item, w);
            }
        }

        /// <summary>
        /// The archived items in the module are destroyed and replaced by the saved ones.
        /// </summary>
        protected override void Deserialize(BinaryReader r)
        {
            List<Entry> archived = entries.FindAll(e => e.archive);
            entries.RemoveAll(e => e.archive);
            archived.ForEach(e => DestroyItem(e.item));

            int count = r.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                string scenarioName = IO.ReadNullableString(r);
                U item = DeserializeItem(r);
                if (item != null)
                {
                    Add(item, scenarioName, true);
                }
            }
        }

        protected abstract void SerializeItem(U item, BinaryWriter w);

        protected abstract U DeserializeItem(BinaryReader r);

        protected abstract void DestroyItem(U item);

        private void OnScenarioLoad(ScenarioModule.Arg arg)
        {
            foreach (Entry e in entries.ToArray())
            {
                SetActive(e, IsActive(e.scenarioName));
            }
        }

        private static bool IsActive(string scenarioName)
        {
            ScenarioModule scenario = ScenarioModule.Self;
            return !scenario.Loading && scenarioName == scenario.CurrentScenarioName;
        }

        private static void SetActive(Entry entry, bool active)
        {
            if (entry.active != active)
            {
                entry.active = active;
                entry.item.OnScenarioActivate(active);
            }
        }
    }
}
