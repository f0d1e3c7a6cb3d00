namespace Cyrivan.EquipmentNs
{
    /// <summary>
    /// A gun that shoots at the aimed target, one stroke per interval; the wearer picks the action by this type.
    /// </summary>
    public class Gun : IntervalSkillEquipment
    {
    }
}
