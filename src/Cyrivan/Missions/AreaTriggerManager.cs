using System;
using Cyrivan.ModuleNs;

namespace Cyrivan.Missions
{
    /// <summary>
    /// Tells the story scripts (the "AreaTrigger_Interact" event) when an actor enters or leaves a
    /// numbered area of a scene (an InteractArea).
    /// </summary>
    public class AreaTriggerManager : Module<AreaTriggerManager>
    {
        /// <summary>
        /// The actor's id, the area's id, and whether it entered or left.
        /// </summary>
        public event Action<int, int, InteractType> OnActorInteract;

        public void Interact(int actorId, int areaId, InteractType type)
        {
            if (OnActorInteract != null)
            {
                OnActorInteract(actorId, areaId, type);
            }
        }
    }
}
