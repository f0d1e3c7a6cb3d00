namespace Cyrivan.AttrNs
{
    /// <summary>
    /// Changes an actor's attributes while it is on the actor's Attr (equipment, perks, buffs).
    /// </summary>
    public abstract class AttrModifier : IModifier<AttrData>
    {
        public abstract void Apply(AttrData modifiedData, AttrData rawData);
    }

    /// <summary>
    /// Adds each value to its attribute.
    /// </summary>
    public class PlusModifier : AttrModifier
    {
        private AttrData.Value[] values;

        public PlusModifier(AttrData.Value[] values)
        {
            this.values = values;
        }

        public override void Apply(AttrData modifiedData, AttrData rawData)
        {
            foreach (AttrData.Value v in values)
            {
                modifiedData.Set(v.type, modifiedData.Get(v.type) + v.value);
            }
        }
    }

    /// <summary>
    /// Adds each value times the raw attribute, so 0.2 raises the raw amount by a fifth whatever
    /// other modifiers add.
    /// </summary>
    public class RatioModifier : AttrModifier
    {
        private AttrData.Value[] values;

        public RatioModifier(AttrData.Value[] values)
        {
            this.values = values;
        }

        public override void Apply(AttrData modifiedData, AttrData rawData)
        {
            foreach (AttrData.Value v in values)
            {
                modifiedData.Set(v.type, modifiedData.Get(v.type) + rawData.Get(v.type) * v.value);
            }
        }
    }

    /// <summary>
    /// Turns statuses on (a stun, invincibility) while it is applied.
    /// </summary>
    public class StatusModifier : AttrModifier
    {
        private Status[] status;

        public StatusModifier(Status[] status)
        {
            this.status = status;
        }

        public override void Apply(AttrData modifiedData, AttrData rawData)
        {
            foreach (Status s in status)
            {
                modifiedData.Set(s, true);
            }
        }
    }
}
