namespace Cyrivan.BuffNs
{
    /// <summary>
    /// A buff as a caster applies it to a receiver (ISkillReceivable.ApplyBuff).
    /// </summary>
    public class BuffItem
    {
    }
}
