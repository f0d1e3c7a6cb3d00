using UnityEngine;
using Cyrivan.IndicatorNs;
using Cyrivan.InputSolutionNs;

namespace Cyrivan
{
    /// <summary>
    /// 可交互物体接口
    ///     1.可能存在玩家自己视野中有很多的物体，需要一个操作优先权，默认返回false，
    ///         根据自己的情况处理，比如返回玩家到自己的距离，并且设置自己的上限，这样权重最小的，
    ///         物体得到交互权限
    /// </summary>
    public interface IInteractBtn
    {
        /// <summary>
        /// 获得按钮要显示的UI的三维位置，就是UI的位置
        /// </summary>
        Vector3 GetTooltipPos();

        /// <summary>
        /// 获得按钮显示内容
        /// </summary>
        TooltipItem[] GetTooltipItems();

        /// <summary>
        /// 获得过滤tag
        /// </summary>
        int GetFilterTag();

        /// <summary>
        /// 数据是否变化，
        /// </summary>
        bool WasChanged();

        /// <summary>
        /// 按钮是否可以执行？一般需要比较权重和交互类型，
        /// </summary>
        /// <param name="weight">返回false == 0，实际没用 </param>
        bool CanExecute(out float weight);

        /// <summary>
        /// 处于最优先权的可执行的交互物体执行，UI显示，可以做自己的行为，也可以没有行为，比如
        ///     拿起一把宝剑，直接显示UI，
        /// </summary>
        /// <param name="show"> true=显示自己，false=隐藏自己</param>
        void Activate(bool show);

        /// <summary>
        /// 执行交互动作，点击键盘G，UI点击，手机点击按钮UI
        ///     真正执行交互行为
        /// </summary>
        bool TryDoAction(ActionType action);
    }
}
