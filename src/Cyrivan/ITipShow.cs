using UnityEngine;

namespace Cyrivan
{
    /// <summary>
    /// 需要实现该接口才会显示任务提示图片
    /// </summary>
    public interface ITipShow
    {
        /// <summary>
        /// 是否可以显示  Void
        /// </summary>
        bool Equal(ITipShow compare);

        /// <summary>
        /// //图片存放位置
        /// </summary>
        string GetSpritePath();

        /// <summary>
        ///  显示的图片                            可以任务中直接指定显示的图片
        /// </summary>
        Sprite GetSprite();
    }
}
