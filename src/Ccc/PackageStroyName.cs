namespace Ccc
{
    /// <summary>
    /// The extra amounts a story change of the player's package adds (the bag's "extra").
    /// </summary>
    public static class PackageStroyName
    {
        public const int None = 0;
    }
}
