/*
 * Adapts a SlotMachineCtr to IMiniGame. Enter shows the guide, switches the UI state, hides the
 * player actor and adds a time stop before entering the controller. Exit undoes these, exits the
 * controller and raises OnMiniGameEnd. The other members forward to the controller and fall back
 * to defaults when it is null. The constructor subscribes onEnter and onExit to the controller's
 * events, and onExit removes both.
 */
using System.Collections.Generic;
using Cyrivan.NminiGamesNs;
using Cyrivan.ModuleNs;
using Cyrivan.UISystemNs;
using UnityEngine;
namespace Cyrivan.MiniGameNs
{
    public class miniSlotMachineGame : IMiniGame
    {
        private SlotMachineCtr slotMachineCtr;
        public miniSlotMachineGame(SlotMachineCtr ctr)
        {
            slotMachineCtr = ctr;
            slotMachineCtr.eventEnter += onEnter;
            slotMachineCtr.eventExit += onExit;
        }
        public int switchFlag
        {
            get
            {
                if (slotMachineCtr != null)
                    return slotMachineCtr.switchFlag;
                return 0;
            }
            set
            {
                if (slotMachineCtr != null)
                {
                    slotMachineCtr.switchFlag = value;
                }
            }
        }
        /// <summary>
        /// One instance is kept so that RemoveTimeStop in Exit receives the same object that
        /// AddTimeStop received in Enter.
        /// </summary>
        BoolTrue boolTrue = new BoolTrue();
        public void Enter()
        {
            Module<UIGuideModule>.Self.TryActivate(UIGuideModule.GuideType.SlotMachine, null);
            UIStateMgr.Instance.ChangeStateByType(UIStateMgr.StateType.SlotMachine, false);
           Module<Player>.Self.actor.gameObject.SetActive (false);
            Module<TimeManager>.Self.AddTimeStop(boolTrue);
            if (slotMachineCtr == null)
                return;
            slotMachineCtr.Enter();
        }
        public int ProbeType { get { return slotMachineCtr.ProbeType; } }

        public void Exit()
        {
            // The UI, time and actor are restored before the null check, so they are undone even
            // without a controller; OnMiniGameEnd fires only when a controller exists.
            UIStateMgr.Instance.PopState(false);
            Module<TimeManager>.Self.RemoveTimeStop(boolTrue);
            Module<Player>.Self.actor.gameObject.SetActive(true);
            if (slotMachineCtr == null)
                return;
            slotMachineCtr.Exit();
            if (OnMiniGameEnd != null)
                OnMiniGameEnd();
        }

        private void onEnter() { }

        private void onExit()
        {
            slotMachineCtr.eventEnter -= onEnter;
            slotMachineCtr.eventExit -= onExit;
        }
        public event System.Action OnMiniGameEnd;

        public bool ButtonClick(string identity)
        {
            if (slotMachineCtr != null)
                return slotMachineCtr.ButtonClick(identity);
            return false;
        }
        public void Again(int index)
        {
            if (slotMachineCtr != null)
                slotMachineCtr.Again(index);
        }
        public List<Transform> GetButtonTransforms()
        {
            return slotMachineCtr.GetButtonTransforms();
        }
        public bool IsNormalEnd()
        {
            // With no controller, the game counts as ended normally.
            return slotMachineCtr == null ? true : slotMachineCtr.IsNormalEnd();
        }
    }

}
