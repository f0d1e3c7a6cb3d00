using System.Diagnostics;

namespace Cyrivan.ModuleNs
{
    /// <summary>
    /// Base of every module. The instance becomes Self as soon as it is built, so modules can
    /// reach each other in OnLoad whatever order they load in; Release clears it again.
    /// </summary>
    public abstract class Module<T> : IModule where T : class
    {
        public static T Self { get; private set; }

        private float loadTime;

        protected Module()
        {
            Self = this as T;
        }

        /// <summary>
        /// Seconds the last Load took.
        /// </summary>
        public float LoadTime()
        {
            return loadTime;
        }

        public void Load()
        {
            Stopwatch watch = Stopwatch.StartNew();
            OnLoad();
            loadTime = (float)watch.Elapsed.TotalSeconds;
        }

        public void Init()
        {
            OnInit();
        }

        public virtual void CustomEvent(object param)
        {
        }

        public void Terminate()
        {
            OnTerminate();
        }

        public void Release()
        {
            OnRelease();
            if (Self == this)
            {
                Self = null;
            }
        }

        /// <summary>
        /// Once per run: hooks up to other modules and reads static data.
        /// </summary>
        protected virtual void OnLoad()
        {
        }

        /// <summary>
        /// Per game: puts the module in the state of a new game.
        /// </summary>
        protected virtual void OnInit()
        {
        }

        protected virtual void OnTerminate()
        {
        }

        protected virtual void OnRelease()
        {
        }
    }
}
