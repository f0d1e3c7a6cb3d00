using UnityEngine;

namespace ParamSyncer
{
    /// <summary>
    /// 参数设置同步接口
    /// </summary>
    public interface IParameterReciever
    {
        /// <summary>
        /// 参数提供者
        /// </summary>
        IParameterProvider Provider { get; }

        /// <summary>
        /// 同步INT参数
        /// </summary>
        void SyncInt(int _index);


        /// <summary>
        /// Float counterpart of SyncInt, using the same index scheme.
        /// </summary>
        void SyncFloat(int _index);


        /// <summary>
        /// Bool counterpart of SyncInt, using the same index scheme.
        /// </summary>
        void SyncBool(int _index);
    }
}
