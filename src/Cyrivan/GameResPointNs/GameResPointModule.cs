/*
 * Keeps the set of opened resource point ids and stores it in the save. OnInit empties the set,
 * OpenPoint adds an id (opening one twice has no further effect) and IsOpen tests membership.
 */
using System.Collections.Generic;
using System.IO;
using Cyrivan.ArchiveNs;

namespace Cyrivan.GameResPointNs
{
    /// <summary>
    /// The resource points the player has opened (a mission opens the crystal dust point), kept in
    /// the save.
    /// </summary>
    public class GameResPointModule : ArchivableModule<GameResPointModule>
    {
        HashSet<int> opened = new HashSet<int>();

        protected override void OnInit()
        {
            base.OnInit();
            opened.Clear();
        }

        public void OpenPoint(int id)
        {
            opened.Add(id);
        }

        public bool IsOpen(int id)
        {
            return opened.Contains(id);
        }

        protected override void Serialize(BinaryWriter w)
        {
            // Save layout: an int count followed by that many int ids. Deserialize reads the same
            // order and clears first, so a load replaces the set rather than merging into it.
            w.Write(opened.Count);
            foreach (int id in opened)
            {
                w.Write(id);
            }
        }

        protected override void Deserialize(BinaryReader r)
        {
            opened.Clear();
            int count = r.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                opened.Add(r.ReadInt32());
            }
        }
    }
}
