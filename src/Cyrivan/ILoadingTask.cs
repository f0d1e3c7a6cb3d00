/*
 * Contract that exposes a read-only IsLoaded flag, which callers can poll until loading has
 * finished.
 */
namespace Cyrivan
{
    /// <summary>
    /// 用在大多数对象的填充都已经完成，但是无法得知整体对象填充完毕的情况下
    /// </summary>
    public interface ILoadingTask
    {
        bool IsLoaded { get; }
    }
}
