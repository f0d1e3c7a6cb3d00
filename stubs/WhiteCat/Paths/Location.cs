// Stand-in for WhiteCat's Location (WhiteCat.Paths): a place on a path as a segment and the
// Bézier parameter within it.
namespace WhiteCat.Paths
{
    public struct Location
    {
        public int segmentIndex;
        public float time;

        public Location(int segmentIndex, float time)
        {
            this.segmentIndex = segmentIndex;
            this.time = time;
        }
    }
}
