using Cyrivan.HomeViewerNs;

namespace Cyrivan.HomeNs
{
    /// <summary>
    /// A placed unit as the farm keeps it: where it stands, how it is turned, and the object that
    /// shows it (null when its item has no model).
    /// </summary>
    public class UnitObjInfo
    {
        public Unit unit;
        public CeilIndex ceil;
        public Rotation rotation;
        public UnitViewer viewer;
    }
}
