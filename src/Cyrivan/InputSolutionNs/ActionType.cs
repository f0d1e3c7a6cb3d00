/*
 * Input actions, plus camera capture. Values run from zero in declaration order, and Max is
 * twenty, the number of actions before it.
 */
namespace Cyrivan.InputSolutionNs
{
    public enum ActionType
    {
        ActionAttack,
        ActionRoll,
        ActionInteract,
        ActionJump,
        ActionFastRun,
        ActionToggleWalkRun,
        ActionRevealTreasure,
        ActionLockEnemy,
        ActionLockSwitch,
        ActionRotateObj,
        ActionPkg,
        ActionMap,
        ActionCharacter,
        ActionFavor,
        ActionCompound,
        ActionMission,
        ActionCalender,
        ActionShortItem,
        ActionToggleAutoMove,

        CamCapture,
        Max
    }
}
