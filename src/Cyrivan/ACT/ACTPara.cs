namespace Cyrivan.ACT
{
    /// <summary>
    /// The parameters an action is started with (ISkillReceivable.TryDoAction).
    /// </summary>
    public class ACTPara
    {
    }
}
