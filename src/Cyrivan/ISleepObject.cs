namespace Cyrivan
{
    /// <summary>
    /// 如果对象含有需求，那么就是这个接口
    /// </summary>
    public interface ISleepObject
    {
        /// <summary>
        ///根据累计时间，计算自己的需求，获得睡觉值
        /// </summary>
        void TiredDown();

        /// <summary>
        /// 睡觉结束，同步状态，比如饥饿状态等
        /// </summary>
        void EndSleep();
    }
}
