using Cyrivan.ModuleNs;
using RensaTia;

namespace Cyrivan.CreationFactory
{
    /// <summary>
    /// Assembly at the creation sites, for the console: finishing the site the player stands at.
    /// </summary>
    [ModuleRequire(typeof(SceneItemManager))]
    public class CreationFactoryManager : Module<CreationFactoryManager>
    {
        /// <summary>
        /// Sets every part of the creation site whose part the player is next to.
        /// </summary>
        public void CheatFinishCreateion()
        {
            CreationPart part = Module<SceneItemManager>.Self.GetNearbyCreationPart();
            SceneItemCreation site = part == null ? null : part.GetComponentInParent<SceneItemCreation>();
            if (site == null)
            {
                UnityEngine.Debug.LogWarning("no creation site near the player");
                return;
            }
            site.CheatFinish();
        }
    }
}
