/*
 * Keeps the learned blueprints in a BlueprintBook and forwards each query and addition to it.
 * Saving writes a version number and then the book; loading reads that number back and passes it
 * to the book. Init and load each build a fresh book and sort its start content before it is used.
 */
using System.IO;
using Cyrivan.ArchiveNs;

namespace Cyrivan.NotebookSystem
{
    /// <summary>
    /// The player's blueprint notebook: the blueprints learned (from letters, research), laid out
    /// in pages after the book's start content; saved.
    /// </summary>
    public class NotebookManager : ArchivableModule<NotebookManager>
    {
        const int Version = 1;

        BlueprintBook book;

        public bool HasLearnedBlueprint(int creationId)
        {
            return book.HasLearnedBlueprint(creationId);
        }

        public bool AddLearnedBlueprint(int creationId)
        {
            return book.AddLearnedBlueprint(creationId);
        }

        protected override void OnInit()
        {
            base.OnInit();
            book = new BlueprintBook();
            book.SortStartContent();
        }

        protected override void Serialize(BinaryWriter w)
        {
            // Deserialize reads this Int32 before the book's data, so the two must stay in this
            // order.
            w.Write(Version);
            book.Serialize(w);
        }

        protected override void Deserialize(BinaryReader r)
        {
            int version = r.ReadInt32();
            book = new BlueprintBook();
            // A loaded save rebuilds the start content first, as init does.
            book.SortStartContent();
            book.Deserialize(version, r);
        }
    }
}
