using System.IO;
using Cyrivan.ModuleNs;
using Cyrivan.NotebookSystem;

namespace Cyrivan.MailNs
{
    /// <summary>
    /// A letter that teaches a blueprint (a finished research): reading it puts the creation in
    /// the player's notebook.
    /// </summary>
    public class MailLearnBlueprint : MailItemBase
    {
        private int creationId;

        public int CreationId
        {
            set { creationId = value; }
        }

        public void LearnCreation()
        {
            Module<NotebookManager>.Self.AddLearnedBlueprint(creationId);
        }

        public override void Serialize(BinaryWriter w)
        {
            base.Serialize(w);
            w.Write(creationId);
        }

        public override void Deserialize(BinaryReader r)
        {
            base.Deserialize(r);
            creationId = r.ReadInt32();
        }
    }
}
