using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cyrivan.ActorNs
{
    /// <summary>
    /// A sight trigger around an actor (an NPC turning its head to who comes near): an actor of
    /// the given types that comes within enterRange (in front of the owner, within angle, when
    /// checkAngle) enters it; one that goes past exitRange leaves it. It is checked only while
    /// the player is within activeDistance of the owner.
    /// </summary>
    public class DTriggerActor
    {
        private Actor owner;
        private float activeDistance;
        private float angle;
        private float enterRange;
        private float exitRange;
        private bool checkAngle;
        private EActorType types;
        private Action<Actor> onEnter;
        private Action<Actor> onExit;
        private List<Actor> inside = new List<Actor>();

        public DTriggerActor(Actor owner, float activeDistance, float angle, float enterRange, float exitRange, bool checkAngle, EActorType types, Action<Actor> onEnter, Action<Actor> onExit)
        {
            this.owner = owner;
            this.activeDistance = activeDistance;
            this.angle = angle;
            this.enterRange = enterRange;
            this.exitRange = exitRange;
            this.checkAngle = checkAngle;
            this.types = types;
            this.onEnter = onEnter;
            this.onExit = onExit;
        }

        /// <summary>
        /// One check against the actors about; playerPos is where the player stands.
        /// </summary>
        public void Check(IEnumerable<Actor> actors, Vector3 playerPos)
        {
            if (owner == null || !owner.alive)
            {
                return;
            }
            bool active = (playerPos - owner.gamePos).sqrMagnitude <= activeDistance * activeDistance;
            foreach (Actor actor in actors)
            {
                if (actor == owner || !actor.IsActorType(types))
                {
                    continue;
                }
                Vector3 offset = actor.gamePos - owner.gamePos;
                bool isInside = inside.Contains(actor);
                if (!isInside && active && offset.magnitude <= enterRange && InSight(offset))
                {
                    inside.Add(actor);
                    if (onEnter != null)
                    {
                        onEnter(actor);
                    }
                }
                else if (isInside && (!active || offset.magnitude > exitRange))
                {
                    Leave(actor);
                }
            }
            inside.RemoveAll(a => a == null);
        }

        private bool InSight(Vector3 offset)
        {
            return !checkAngle || MathUtils.IsInHorizontalAngle(owner.Forward, offset, angle);
        }

        private void Leave(Actor actor)
        {
            inside.Remove(actor);
            if (onExit != null)
            {
                onExit(actor);
            }
        }
    }
}
