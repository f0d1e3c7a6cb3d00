/*
 * On enable, activates triggeredGO when the current trial floor passes a comparison against floor.
 * It never deactivates it.
 */
using UnityEngine;
using Cyrivan.DungeonModuleNs;

public class TRD_OnEnableInTargetFloorTrigger : MonoBehaviour
{
    public enum CompareInfoEnum
    {
        LessThan,
        Less,
        GreateThan,
        Greate,
        Equls
    }

    public int floor;

    public CompareInfoEnum compareInfo;

    public GameObject triggeredGO;

    void OnEnable()
    {
        // Each case returns early when its test fails. The object is activated when: LessThan,
        // current <= floor; Less, current < floor; GreateThan, current >= floor; Greate, current >
        // floor; Equls, current == floor. Example with floor 3 and current 3: LessThan, GreateThan
        // and Equls activate.
        switch (compareInfo)
        {
            case CompareInfoEnum.LessThan:
                if (TrialRandomDungeonController.Instance.CurrentFloor > floor) return;
                break;
            case CompareInfoEnum.Less:
                if (TrialRandomDungeonController.Instance.CurrentFloor >= floor) return;
                break;
            case CompareInfoEnum.GreateThan:
                if (TrialRandomDungeonController.Instance.CurrentFloor < floor) return;
                break;
            case CompareInfoEnum.Greate:
                if (TrialRandomDungeonController.Instance.CurrentFloor <= floor) return;
                break;
            case CompareInfoEnum.Equls:
                if (TrialRandomDungeonController.Instance.CurrentFloor != floor) return;
                break;
        }

        triggeredGO.SetActive(true);
    }
}
