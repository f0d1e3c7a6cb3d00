using UnityEngine;

namespace Cyrivan
{
    /// <summary>
    /// 受到重力作用的物体，比如动物 人，需要掉地的
    /// </summary>
    public interface IHaveGravity
    {
        /// <summary>
        /// Read-only; callers can query gravity but not switch it here.
        /// </summary>
        bool HaveGravity { get; }
    }
}
