using Cyrivan.ModuleNs;

namespace Cyrivan.UISystemNs.CustomActor
{
    /// <summary>
    /// The character creator's choice of body units: after the archive's units change (a random
    /// look), the player's skin is put on again from them, the hat left off as the creator shows.
    /// </summary>
    public static class CustomActorUnitSelector
    {
        public static void FreshNudeSkin()
        {
            Module<Player>.Self.FreshNudeSkin(false);
        }
    }
}
