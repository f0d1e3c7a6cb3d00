namespace Cyrivan
{
    /// <summary>
    /// 电动机状态
    /// </summary>
    public interface IMotorHandler
    {
        /// <summary>
        /// 检测是否在斜坡上
        /// </summary>
        bool CheckOnSlope();
        /// <summary>
        /// 状态机发某些声音
        /// </summary>
        bool MotionSoundEnable();
        /// <summary>
        /// 获取声音信息
        /// </summary>
        float MakeSoundSpeed();
    }
}
