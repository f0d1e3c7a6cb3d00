using UnityEngine;

namespace Cyrivan.ActorNs
{
    /// <summary>
    /// The actor's way-finder, on actors that walk paths; the pathfinding stand-in finds no
    /// paths, so an actor goes straight to where it is sent.
    /// </summary>
    public class Pathfinder : MonoBehaviour
    {
    }
}
