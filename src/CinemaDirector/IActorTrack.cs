/*
 * Contract for tracks bound to a single actor, exposed as a read-only Unity Transform.
 */
using UnityEngine;

namespace CinemaDirector
{
    public interface IActorTrack
    {
        Transform Actor { get; }
    }
}
