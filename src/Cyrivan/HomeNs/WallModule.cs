using Cyrivan.ModuleNs;

namespace Cyrivan.HomeNs
{
    /// <summary>
    /// The walls around the home's farm. The guide tips require it to be there before them; what
    /// it builds is not called by any file in src.
    /// </summary>
    public class WallModule : Module<WallModule>
    {
    }
}
