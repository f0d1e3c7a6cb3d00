namespace Cyrivan
{
    /// <summary>
    /// 需要临时存储和处理数据的地方
    /// </summary>
    public interface IUpdatabele
    {
        /// <summary>
        /// Parameterless, unlike InControl.IUpdateable, which takes a tick and delta time.
        /// </summary>
        void Update();
    }
}
