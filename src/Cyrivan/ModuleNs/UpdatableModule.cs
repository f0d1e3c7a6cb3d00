namespace Cyrivan.ModuleNs
{
    /// <summary>
    /// A module that UpdateMgr ticks every frame from its load to its release.
    /// </summary>
    public abstract class UpdatableModule<T> : Module<T>, IUpdatabele where T : class
    {
        protected override void OnLoad()
        {
            base.OnLoad();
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
