/*
 * Acts as a trigger volume that calls MissionFinished when the player's actor enters; other
 * colliders, and any entry while no player actor exists, are ignored.
 */
using UnityEngine;
using Cyrivan;
using Cyrivan.ModuleNs;

namespace Cyrivan.DungeonModuleNs
{
    public class RD_MissionFinishedBox : MonoBehaviour
    {
        private void OnTriggerEnter(Collider other)
        {
            if(Module<Player>.Self.actor == null)
            {
                return;
            }
            if (other.gameObject != Module<Player>.Self.actor.gameObject)
            {
                return;
            }
            RandomDungeonController.Instance.MissionFinished();
        }
    }
}
