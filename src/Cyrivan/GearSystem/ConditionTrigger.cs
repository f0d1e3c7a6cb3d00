namespace Cyrivan.GearSystem
{
    /// <summary>
    /// A passive trigger: it fires by itself when its condition (an area entered, monsters killed)
    /// is met.
    /// </summary>
    public abstract class ConditionTrigger : Trigger
    {
    }
}
