/*
 * Contract for objects that need explicit teardown through a parameterless Destroy call.
 */
using UnityEngine;

namespace Cyrivan
{
    /// <summary>
    /// 带有销毁功能的，需要内存管理的
    /// </summary>
    public interface IDestroyable
    {
        void Destroy();
    }
}
