namespace Cyrivan.AppearNs
{
    /// <summary>
    /// 外貌部位定义
    /// </summary>
    public enum AppearPart
    {
        /// <summary>
        /// Max must stay last, since it counts the adjustable parts.
        /// </summary>
        EyeBrowAngle, // 眉毛角度
        EyeBrowSize,  // 眉毛大小

        EyeSize,  // 眼睛大小
        EyeAngle, // 眼睛角度

        NosePos, // 鼻子位置
        NoseSize,

        /// <summary>
        /// The name Mouse here refers to the mouth, as its comment says.
        /// </summary>
        Mouse,       // 嘴
        Face,        // 脸

        HairLength,  // 头发长度
        HairLength2, // 头发长度2

        EyePos, // 眼睛位置
        MousePos, // 嘴位置

        EyeInterval,   // 眼睛距离
        EyeBrowPos,    // 眉毛位置
        MouseCornerPos, // 嘴角
        JawWidth,    // 下颚宽度
        JawLength,   // 下颚长度

        Max
    }

    /// <summary>
    /// Max counts the colour slots for each part.
    /// </summary>
    public enum ColorPart
    {
        Color,
        ColorLight,
        Max
    }
}
