namespace Cyrivan.EquipmentNs
{
    /// <summary>
    /// A pickaxe that breaks stones, one stroke per interval; the wearer picks the action by this type.
    /// </summary>
    public class PickAxe : IntervalSkillEquipment
    {
    }
}
