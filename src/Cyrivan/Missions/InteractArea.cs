using Cyrivan.ActorNs;
using Cyrivan.ModuleNs;
using UnityEngine;

namespace Cyrivan.Missions
{
    /// <summary>
    /// A numbered area of a scene (its trigger collider): an actor walking in or out is reported to
    /// AreaTriggerManager.
    /// </summary>
    public class InteractArea : MonoBehaviour
    {
        public int id;

        public void OnTriggerEnter(Collider other)
        {
            Report(other, InteractType.Enter);
        }

        public void OnTriggerExit(Collider other)
        {
            Report(other, InteractType.Exit);
        }

        private void Report(Collider other, InteractType type)
        {
            Actor actor = other.GetComponent<Actor>();
            if (actor != null)
            {
                Module<AreaTriggerManager>.Self.Interact(actor.id, id, type);
            }
        }
    }
}
