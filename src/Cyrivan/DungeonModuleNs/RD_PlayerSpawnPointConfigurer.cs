/*
 * Moves the player to the first spawn point tagged "Player" and places the camera behind and above
 * them.
 */
using System.Collections.Generic;
using UnityEngine;
using Cyrivan;
using Cyrivan.ModuleNs;
using Fenbemex.ExMethod.Collection;
using Cyrivan.CameraSystemNs;

namespace Cyrivan.DungeonModuleNs
{
    public class RD_PlayerSpawnPointConfigurer : MonoBehaviour, IRD_SpawnPointConfigurer
    {
        public void OnDestroy()
        {
        }

        public void OnSpawn(RandomDungeonController controller, TrialRandomDungeonRuleData ruleData, List<SpawnPoint> spawnPointList)
        {
            List<SpawnPoint> typeSpawnPointList = spawnPointList.FindAll(m => m.type == "Player");
            // When no such point exists, the player and the camera are left where they are.
            if (typeSpawnPointList.Count == 0)
            {
                return;
            }

            Module<Player>.Self.GamePos = typeSpawnPointList[0].transform.position;
            Module<Player>.Self.GameRot = typeSpawnPointList[0].transform.rotation;

            // The offset comes from the player actor's current facing, not from the point's
            // rotation. With GamePos (10,0,5), forward (0,0,1) and up (0,1,0), the camera source
            // lands at (10,2,3).
            CameraManager.Instance.Pause = true;
            CameraManager.Instance.SourceTransform.position = Module<Player>.Self.GamePos + -Module<Player>.Self.actor.transform.forward * 2 + Module<Player>.Self.actor.transform.up * 2;
            CameraManager.Instance.Pause = false;
        }
    }
}
