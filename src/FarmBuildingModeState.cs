/*
 * Farm-building mode state that pauses time and drives a serialized FarmBuildingModeCtr. EnterUI
 * expects four arguments: objs[0] an int for EnterMode, objs[1] and objs[2] callbacks for SetCb,
 * and objs[3] a bool for the key hints. Exit reverses these steps, and Esc cancels the
 * controller's current action.
 */
using System;
using UnityEngine;
using Cyrivan;
using Cyrivan.UISystemNs;
using StateNs.StackState;
using Cyrivan.MessageSystem;
using Cyrivan.FarmNs;
using Cyrivan.UISystemNs.UIBase.KeyHint;
using Cyrivan.ModuleNs;
using Cyrivan.InputSolutionNs;

public class FarmBuildingModeState : StateComponent
{
	[SerializeField]
	FarmBuildingModeCtr modeCtr;
	GameObject uiObj;

	public override UIStateMgr.StateType type
	{
		get
		{
			return UIStateMgr.StateType.FarmBuilding;
		}
	}

	protected override bool TimePauseInternal
	{
		get
		{
			return true;
		}
	}

    public void EnterUI ()
    {
        var prefab = ResManager.Load("Prefabs/FarmEditUI");
        uiObj = GameUtils.AddChild(UIStateComm.Instance.UiRoot, prefab, false);

		UIKeyHintCtr hint = uiObj.GetComponentInChildren<UIKeyHintCtr> ();
		bool showSelect = (bool)objs[3];
		// The one flag drives all four visibility arguments of the hint at index 2.
		hint.SetKeyShow (2, showSelect, showSelect, showSelect, showSelect);

		Module<InputSolutionModule>.Self.Push(Cyrivan.InputSolutionNs.SolutionType.FarmBuilding);
		modeCtr.enabled = true;
		modeCtr.gameObject.SetActive (true);
		modeCtr.EnterMode ((int)objs [0]);
		modeCtr.SetCb ((Action)objs [1],(Action) objs [2]);
    }

	public void Exit ()
	{
		// The controller is hidden and disabled again, so the next EnterUI can turn it back on.
		modeCtr.gameObject.SetActive (false);
		UnityEngine.Object.Destroy (uiObj);
		Module<InputSolutionModule>.Self.Pop ();
		modeCtr.enabled = false;
	}

	public override void OnEsc()
	{
		modeCtr.CancelAction ();
	}
}
