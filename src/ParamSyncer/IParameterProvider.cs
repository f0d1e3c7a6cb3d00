/*
 * Provider contract that returns int, float and bool values by index, plus a help text string.
 */
using UnityEngine;

namespace ParamSyncer
{
    /// <summary>
    /// 参数提供者接口
    /// </summary>
    public interface IParameterProvider
    {
        string HelpInfo { get; }
        int GetInt(int _index);
        float GetFloat(int _index);
        bool GetBool(int _index);
    }
}
