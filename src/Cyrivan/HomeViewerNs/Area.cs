namespace Cyrivan.HomeViewerNs
{
    /// <summary>
    /// The cells from min to max (both included) that a unit covers on the building grid.
    /// </summary>
    public class Area
    {
        public CeilIndex min;
        public CeilIndex max;
    }
}
