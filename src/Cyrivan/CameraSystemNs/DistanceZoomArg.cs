namespace Cyrivan.CameraSystemNs
{
    /// <summary>
    /// Asks the current controller for one of its distance steps; a locked step holds until a
    /// later argument with IsExitLocked for the same index releases it.
    /// </summary>
    public class DistanceZoomArg
    {
        public int Index { get; set; }
        public bool IsLocked { get; set; }
        public bool IsExitLocked { get; set; }
    }
}
