/*
 * Touch control enums for drag and lock axes, screen anchors, sprite shapes, touch sources and
 * size units.
 */
namespace InControl
{
    public enum DragAxis
    {
        Both,
        Horizontal,
        Vertical
    }

    public enum LockAxis
    {
        None,
        Horizontal,
        Vertical
    }

    /// <summary>
    /// Members run down each column, left then centre then right, so values 0 to 2, 3 to 5 and 6 to
    /// 8 each share a column.
    /// </summary>
    public enum TouchControlAnchor
    {
        TopLeft,
        CenterLeft,
        BottomLeft,
        TopCenter,
        Center,
        BottomCenter,
        TopRight,
        CenterRight,
        BottomRight
    }

    public enum TouchSpriteShape
    {
        Oval,
        Rectangle
    }

    public enum TouchType
    {
        Direct,
        Indirect,
        Stylus,
        Mouse
    }

    public enum TouchUnitType
    {
        Percent,
        Pixels
    }
}
