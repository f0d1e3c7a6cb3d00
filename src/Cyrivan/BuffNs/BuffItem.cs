using Cyrivan.ActorNs;
using Cyrivan.AttrNs;

namespace Cyrivan.BuffNs
{
    /// <summary>
    /// One buff on an actor: its attribute modifier while it lasts, and a per-second change of Hp,
    /// Cp or Vp (rateType Max for none). effect holds what the actor's effect player made for
    /// effectId while the buff is on.
    /// </summary>
    public class BuffItem
    {
        public int id;

        public string icon;

        public int[] effectId;

        public object[] effect;

        public AttrModifier modifier;

        public Actor.EType rateType = Actor.EType.Max;

        public AxPlusB rate;

        /// <summary>
        /// One frame of the buff; false once it has run out.
        /// </summary>
        public virtual bool Tick(float deltaTime)
        {
            return true;
        }
    }

    /// <summary>
    /// A buff that ends after Time seconds.
    /// </summary>
    public class TimedBuffItem : BuffItem
    {
        public float Time { get; set; }

        public override bool Tick(float deltaTime)
        {
            Time -= deltaTime;
            return Time > 0f;
        }
    }
}
