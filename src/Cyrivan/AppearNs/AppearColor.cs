namespace Cyrivan.AppearNs
{
    /// <summary>
    /// 外貌颜色定义
    /// </summary>
    public enum AppearColor
    {
        /// <summary>
        /// NotUse is a placeholder member and marks no real colour part.
        /// </summary>
        Hair,    // 头发
        EyeBrow, // 眉毛
        Face,    // 脸
        Eye,     // 眼睛
        Lip,     // 嘴
        NotUse   // 占位
    }
}
