namespace Commonder
{
    /// <summary>
    /// Marks an object whose [Comond] methods can be registered with Cmd.
    /// </summary>
    public interface ICmd
    {
    }
}
