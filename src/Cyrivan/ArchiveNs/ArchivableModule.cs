/*
 * A module that registers itself with the Archive singleton on load and leaves it on release. The
 * archive reaches Serialize and Deserialize through ISerializable, which forwards to the
 * subclass's protected overrides.
 */
using System.IO;
using Cyrivan.ModuleNs;

namespace Cyrivan.ArchiveNs
{
    /// <summary>
    /// A module whose state goes into the archive, from its load to its release.
    /// </summary>
    public abstract class ArchivableModule<T> : Module<T>, ISerializable where T : class
    {
        protected override void OnLoad()
        {
            base.OnLoad();
            // Registered only after base loading is done.
            Singleton<Archive>.Instance.Register(this);
        }

        protected override void OnRelease()
        {
            // Leaves the archive before base release, so the archive is not left holding a
            // released module.
            Singleton<Archive>.Instance.Unregister(this);
            base.OnRelease();
        }

        void ISerializable.Serialize(BinaryWriter w)
        {
            Serialize(w);
        }

        void ISerializable.Deserialize(BinaryReader r)
        {
            Deserialize(r);
        }

        protected abstract void Serialize(BinaryWriter w);

        protected abstract void Deserialize(BinaryReader r);
    }
}
