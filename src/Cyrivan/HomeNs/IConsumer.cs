namespace Cyrivan.HomeNs
{
    /// <summary>
    /// A unit that draws from a grid (power or water) of the farm.
    /// </summary>
    public interface IConsumer
    {
    }
}
