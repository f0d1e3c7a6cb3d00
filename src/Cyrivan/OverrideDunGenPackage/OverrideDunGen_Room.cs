namespace Cyrivan.OverrideDunGenPackage
{
    /// <summary>
    /// A room placed by the dungeon generator.
    /// </summary>
    public class OverrideDunGen_Room
    {
    }
}
