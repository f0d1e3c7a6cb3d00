/*
 * Adds a per-frame tick to an archivable module by registering with UpdateMgr between load and
 * release. IUpdatabele.Update forwards to the subclass's Update, so the tick only comes through
 * UpdateMgr.
 */
namespace Cyrivan.ArchiveNs
{
    /// <summary>
    /// An archivable module that UpdateMgr also ticks every frame.
    /// </summary>
    public abstract class ArchivableUpdatableModule<T> : ArchivableModule<T>, IUpdatabele where T : class
    {
        protected override void OnLoad()
        {
            base.OnLoad();
            // Runs after archive registration; release undoes both in reverse order.
            Singleton<UpdateMgr>.Instance.Register(this);
        }

        protected override void OnRelease()
        {
            Singleton<UpdateMgr>.Instance.Unregister(this);
            base.OnRelease();
        }

        void IUpdatabele.Update()
        {
            Update();
        }

        protected abstract void Update();
    }
}
