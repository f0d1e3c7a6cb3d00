/*
 * MapModule keeps at most one mark. AddMark replaces any current mark and registers the new one
 * with MapMgr. RemoveMark unregisters the given mark and clears curMark only if it was the current
 * one. A save holds a presence flag followed by the mark's position and scenario name, and loading
 * rebuilds the mark through AddMark.
 */
using System.IO;
using Cyrivan.ArchiveNs;
using UnityEngine;

namespace Cyrivan.MapNs
{
    /// <summary>
    /// The player's mark on the map, at most one: shown on the maps while set, and saved.
    /// </summary>
    public class MapModule : ArchivableModule<MapModule>
    {
        public MarkIcon curMark { get; private set; }

        public void AddMark(MarkIcon mark)
        {
            if (curMark != null)
            {
                // The old mark is removed first, so MapMgr never holds two of this module's marks
                // at once.
                RemoveMark(curMark);
            }
            curMark = mark;
            Singleton<MapMgr>.Instance.Add(mark);
        }

        public void RemoveMark(MarkIcon mark)
        {
            Singleton<MapMgr>.Instance.Remove(mark);
            if (curMark == mark)
            {
                curMark = null;
            }
        }

        protected override void Serialize(BinaryWriter w)
        {
            w.Write(curMark != null);
            if (curMark != null)
            {
                Vector3 pos = curMark.GetPos();
                w.Write(pos.x);
                w.Write(pos.y);
                w.Write(pos.z);
                w.Write(curMark.GetScenarioName());
            }
        }

        protected override void Deserialize(BinaryReader r)
        {
            // The current mark is cleared before reading, so loading a save that has no mark
            // leaves none on the map.
            if (curMark != null)
            {
                RemoveMark(curMark);
            }
            if (r.ReadBoolean())
            {
                // Reads must follow the order Serialize wrote them: x, y, z, then the scenario
                // name. C# evaluates arguments left to right, so the three ReadSingle calls fill
                // x, y and z in turn.
                Vector3 pos = new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
                AddMark(new MarkIcon(pos, r.ReadString()));
            }
        }
    }
}
