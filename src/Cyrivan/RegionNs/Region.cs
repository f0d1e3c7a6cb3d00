namespace Cyrivan.RegionNs
{
    /// <summary>
    /// The region a caster is in (ISkillCastable.SetRegion).
    /// </summary>
    public class Region
    {
    }
}
