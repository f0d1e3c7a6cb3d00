namespace Cyrivan.ActorNs
{
    /// <summary>
    /// An actor's basic attributes at one moment: taken before and after a level-up so the
    /// level-up notice can show the gains.
    /// </summary>
    public class BasicActorAttrGroup
    {
        public float hpMax;
        public float cpMax;
        public float attack;
        public float defence;

        public BasicActorAttrGroup(float hpMax, float cpMax, float attack, float defence)
        {
            this.hpMax = hpMax;
            this.cpMax = cpMax;
            this.attack = attack;
            this.defence = defence;
        }
    }
}
