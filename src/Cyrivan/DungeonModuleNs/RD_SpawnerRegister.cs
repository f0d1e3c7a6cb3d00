/*
 * Keeps a SpawnPoint registered with the random dungeon controller only while this component is
 * enabled. It registers in OnEnable and unregisters in OnDisable.
 */
using UnityEngine;

namespace Cyrivan.DungeonModuleNs
{
    public class RD_SpawnerRegister : MonoBehaviour
    {

        public SpawnPoint spawnPoint;

        /// <summary>
        /// Reset runs in the editor when the component is added or reset. It fills spawnPoint from
        /// the same object if no value is set.
        /// </summary>
        void Reset()
        {
            OnReset();
        }

        void OnReset()
        {
            if (spawnPoint == null)
                spawnPoint = GetComponent<SpawnPoint>();
        }

        void OnEnable()
        {
            if (RandomDungeonController.Instance == null)
            {
                Debug.LogError("随机副本控制器未找到! 请检查是否在非随机副本中使用了随机副本的脚本! " + name);
                return;
            }

            RandomDungeonController.Instance.RegistSpawnPoint(spawnPoint);
        }


        void OnDisable()
        {
            if (RandomDungeonController.Instance == null)
            {
                return;
            }

            RandomDungeonController.Instance.UnregistSpawnPoint(spawnPoint);
        }
    }
}
