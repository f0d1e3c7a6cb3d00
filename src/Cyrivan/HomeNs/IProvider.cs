namespace Cyrivan.HomeNs
{
    /// <summary>
    /// A unit that supplies a grid (power or water) of the farm.
    /// </summary>
    public interface IProvider
    {
    }
}
