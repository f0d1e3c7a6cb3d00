using Cyrivan.ActorNs;
using Cyrivan.ModuleNs;
using UnityEngine;

namespace Cyrivan.Spawn
{
    /// <summary>
    /// Put on a dead spawned animal: its body is removed once the actor's dead-destroy time has
    /// passed.
    /// </summary>
    public class DelayDestroyActor : MonoBehaviour
    {
        private Actor actor;

        public void SetDelayTime(Actor actor)
        {
            this.actor = actor;
            Invoke("DestroyActor", actor.deadDestroyTime);
        }

        void DestroyActor()
        {
            if (actor != null && Module<ActorMgr>.Self != null)
            {
                Module<ActorMgr>.Self.Destroy(actor);
            }
        }
    }
}
