namespace Cyrivan
{
    /// <summary>
    /// 不继承MonoBehaviour, 单例类 
    /// </summary>
    public interface ISingleton
    {
        /// <summary>
        /// Set-up goes in Init, since non-MonoBehaviour classes get no Awake or Start.
        /// </summary>
        void Init();
    }
}
