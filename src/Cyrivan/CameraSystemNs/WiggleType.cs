namespace Cyrivan.CameraSystemNs
{
    /// <summary>
    /// Which axes a shake clip moves along: the camera's own, or those of the focus target.
    /// </summary>
    public enum WiggleType
    {
        MainCamera,
        ReferenceFocus,
    }
}
