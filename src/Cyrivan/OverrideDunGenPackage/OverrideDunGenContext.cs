namespace Cyrivan.OverrideDunGenPackage
{
    /// <summary>
    /// The state of one dungeon generation, handed to callbackers and limit rules.
    /// </summary>
    public class OverrideDunGenContext
    {
    }
}
