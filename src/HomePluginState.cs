/*
 * Drives the home plugin editing mode. EnterUI puts the plugin UI under the UI root and wires its
 * selection event to the serialized editing controller. It then switches input to the
 * farm-building solution and enables the controller with a callback from objs[0]. Exit destroys
 * the UI, pops input and disables the controller; Esc ends editing through the controller.
 */
using System;
using UnityEngine;
using Cyrivan;
using Cyrivan.ModuleNs;
using StateNs.StackState;
using Cyrivan.EventNs;
using Cyrivan.UISystemNs;
using Cyrivan.HomeNs;
using Cyrivan.InputSolutionNs;
using Cyrivan.WeatherNs;

public class HomePluginState : StateComponent
{
	[SerializeField]
	HomePluginEditingModeCtr ctr;

	GameObject uiObj;
	
	public override Cyrivan.UISystemNs.UIStateMgr.StateType type
	{
		get
		{
			return Cyrivan.UISystemNs.UIStateMgr.StateType.HomePlugin;
		}
	}

    protected override bool TimePauseInternal
    {
        get
        {
            return true;
        }
    }

    public override bool tipsEnable
    {
        get
        {
            return true;
        }
    }

	public void EnterUI()
	{
		uiObj = GameUtils.AddChild (Cyrivan.UISystemNs.UIStateComm.Instance.UiRoot, "Prefabs/HomePluginUI", false);

		HomePluginUI itfi = uiObj.GetComponent<HomePluginUI> ();

		// Selections made in the UI are forwarded to the controller's SetPos.
		itfi.onSelect += ctr.SetPos;

		Module<InputSolutionModule>.Self.Push (SolutionType.FarmBuilding);

		ctr.enabled = true;

		// objs[0] must be a System.Action; any other type throws an InvalidCastException here.
		ctr.SetCB ((System.Action)objs[0]);

		ctr.EnterMode ();

		itfi.ShowUI ();
	}

	public void Exit()
	{
		UnityEngine.Object.Destroy (uiObj);

		Module<InputSolutionModule>.Self.Pop ();

		ctr.enabled = false;
	}

	public override void OnEsc()
	{
		ctr.EndEdit ();
	}
}
