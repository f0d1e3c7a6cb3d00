namespace Cyrivan.SkillNs
{
    /// <summary>
    /// One receiver a skill's strike reached: where it was hit and the share of the damage that
    /// part takes.
    /// </summary>
    public class ReceiverItem
    {
        public ISkillReceivable receiver;
        public HitResult hitInfo;
        public float dmgRatio = 1f;
    }
}
