/*
 * Contract for tracks bound to several actors, returned as a list of Unity Transforms.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CinemaDirector
{
    public interface IMultiActorTrack
    {
        List<Transform> Actors { get; }
    }
}
