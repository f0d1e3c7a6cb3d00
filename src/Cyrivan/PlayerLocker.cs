using System;
using Cyrivan.ActorNs;
using Cyrivan.ModuleNs;
using UnityEngine;

namespace Cyrivan
{
    /// <summary>
    /// Picks the enemy the player fights: LockEnemy locks the nearest enemy within LockDistance
    /// (or lets go of the one locked), SwitchOtherLockActor moves the lock to the next nearest,
    /// LockAroundEnemy finds the nearest one close by without locking it. The filter set by the
    /// player tells an enemy; a locked actor that dies, stops passing it or gets too far away is
    /// let go on Update.
    /// </summary>
    public class PlayerLocker
    {
        const float LockDistance = 15f;
        const float AroundDistance = 5f;

        Func<Actor, bool> enemyFilter;
        bool ignoreFilter;

        public Actor LockedActor { get; private set; }

        public void SetEnemyFilterLogic(Func<Actor, bool> filter)
        {
            enemyFilter = filter;
        }

        /// <summary>
        /// Locks the given actor; with ignoreFilter it stays locked even if it is no enemy.
        /// </summary>
        public void LockSpecifiedActor(Actor actor, bool ignoreFilter)
        {
            LockedActor = actor;
            this.ignoreFilter = ignoreFilter;
        }

        public void LockEnemy()
        {
            if (LockedActor != null)
            {
                Unlocked();
                return;
            }

            LockSpecifiedActor(FindNearest(LockDistance, null), false);
        }

        public void SwitchOtherLockActor()
        {
            if (LockedActor == null)
            {
                return;
            }

            Actor other = FindNearest(LockDistance, LockedActor);
            if (other != null)
            {
                LockSpecifiedActor(other, false);
            }
        }

        public Actor LockAroundEnemy()
        {
            return FindNearest(AroundDistance, null);
        }

        public void Unlocked()
        {
            LockedActor = null;
            ignoreFilter = false;
        }

        public void Update()
        {
            if (LockedActor == null)
            {
                return;
            }

            if (!LockedActor.alive || (!ignoreFilter && !IsEnemy(LockedActor)) || !InRange(LockedActor, LockDistance))
            {
                Unlocked();
            }
        }

        bool IsEnemy(Actor actor)
        {
            return enemyFilter == null || enemyFilter(actor);
        }

        bool InRange(Actor actor, float distance)
        {
            Actor self = Module<Player>.Self.actor;
            return self != null && (actor.gamePos - self.gamePos).sqrMagnitude <= distance * distance;
        }

        Actor FindNearest(float distance, Actor except)
        {
            Actor self = Module<Player>.Self.actor;
            if (self == null)
            {
                return null;
            }

            Actor nearest = null;
            float nearestSqr = distance * distance;
            Module<ActorMgr>.Self.Foreach(actor =>
            {
                if (actor == null || actor == except || !IsEnemy(actor))
                {
                    return;
                }

                float sqr = (actor.gamePos - self.gamePos).sqrMagnitude;
                if (sqr <= nearestSqr)
                {
                    nearestSqr = sqr;
                    nearest = actor;
                }
            });
            return nearest;
        }
    }
}
