/*
 * Each frame, gathers every actor from ActorMgr and hands the list with the player's position to
 * each registered sight trigger. Nothing runs without triggers or without a player actor.
 */
using System.Collections.Generic;
using Cyrivan.ModuleNs;

namespace Cyrivan.ActorNs
{
    /// <summary>
    /// Checks the actors' sight triggers each frame against the actors about.
    /// </summary>
    [ModuleRequire(typeof(ActorMgr))]
    public class DTiggerModule : UpdatableModule<DTiggerModule>
    {
        private List<DTriggerActor> triggers = new List<DTriggerActor>();
        /// <summary>
        /// Reused each frame and refilled, to avoid a new list per update.
        /// </summary>
        private List<Actor> actors = new List<Actor>();

        public void Register(DTriggerActor trigger)
        {
            // Registering twice keeps one entry, so a trigger is checked once per frame.
            if (!triggers.Contains(trigger))
            {
                triggers.Add(trigger);
            }
        }

        public void Unregister(DTriggerActor trigger)
        {
            triggers.Remove(trigger);
        }

        protected override void Update()
        {
            Player player = Module<Player>.Self;
            if (triggers.Count == 0 || player == null || player.actor == null)
            {
                return;
            }
            actors.Clear();
            Module<ActorMgr>.Self.Foreach(actors.Add);
            // A snapshot, so a trigger may unregister itself during Check.
            foreach (DTriggerActor trigger in triggers.ToArray())
            {
                trigger.Check(actors, player.GamePos);
            }
        }
    }
}
