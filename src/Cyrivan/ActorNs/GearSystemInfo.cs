using Cyrivan.GearSystem;

namespace Cyrivan.ActorNs
{
    /// <summary>
    /// The level gears an actor is in now: the AI area, the pass path it walks or floats on, and
    /// the multi-area; each gear sets itself on enter and clears itself on exit.
    /// </summary>
    public class GearSystemInfo
    {
        public AIAreaTrigger areaTrigger;
        public PassPathGear passGear;
        public PassPathGear floatPlaneGear;
        public MultiArea multiArea;
    }
}
