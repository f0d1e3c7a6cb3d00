namespace Cyrivan
{
    /// <summary>
    /// A pair of ints (a grid cell, a two-part setting).
    /// </summary>
    public struct IntVector2
    {
        public static readonly IntVector2 Zero = new IntVector2(0, 0);

        public int x;
        public int y;

        public IntVector2(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
