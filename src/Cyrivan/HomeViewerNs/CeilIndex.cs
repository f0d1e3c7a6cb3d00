namespace Cyrivan.HomeViewerNs
{
    /// <summary>
    /// A cell of the farm's building grid, by column x and row y.
    /// </summary>
    public struct CeilIndex
    {
        public int x;
        public int y;

        public CeilIndex(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public override string ToString()
        {
            return "(" + x + "," + y + ")";
        }
    }
}
