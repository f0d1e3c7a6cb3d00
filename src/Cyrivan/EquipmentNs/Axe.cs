namespace Cyrivan.EquipmentNs
{
    /// <summary>
    /// An axe that chops trees, one stroke per interval; the wearer picks the action by this type.
    /// </summary>
    public class Axe : IntervalSkillEquipment
    {
    }
}
