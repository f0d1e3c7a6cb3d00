/*
 * Reports the mission finished every time this object is enabled.
 */
using UnityEngine;
using Cyrivan;

namespace Cyrivan.DungeonModuleNs
{
    public class RD_OnEnableFinishedMission : MonoBehaviour
    {
        void OnEnable()
        {
            RandomDungeonController.Instance.MissionFinished();
        }
    }
}
