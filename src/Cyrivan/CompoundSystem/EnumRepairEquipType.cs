namespace Cyrivan.CompoundSystem
{
    /// <summary>
    /// The machine a recipe is made on (an automata's plug type); None is made by hand at the
    /// workbench. Other values are plug type numbers.
    /// </summary>
    public enum EnumRepairEquipType
    {
        None = 0,
    }
}
