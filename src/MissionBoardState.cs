/*
 * Shows the mission board. ShowMissionBoard creates the board prefab, and LoadPage hands its
 * controller a list of mission briefs plus accept and cancel callbacks. A listener registered in
 * Awake destroys the board when the state exits. Esc closes an open page first and otherwise asks
 * the scene item manager's current board to exit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using StateNs.StackState;
using Cyrivan.UISystemNs;
using Cyrivan.InputSolutionNs;
using Cyrivan.ModuleNs;
using Cyrivan;
using Cyrivan.Missions;

public class MissionBoardState : StateComponent
{
    public GameObject MissionBoard;

    public override UIStateMgr.StateType type
    {
        get
        {
            return UIStateMgr.StateType.MissionBoard;
        }
    }


    void Awake()
    {
        onExit.AddListener(() =>
        {
            GameObject.Destroy(MissionBoard);
        });
    }


    public void ShowMissionBoard()
    {
        var prefab = ResManager.Load("MissionBoardPrefab/MissionBoardUI") as GameObject;
        // No sizeDelta or position reset is done here, so the prefab's own layout is kept.
        MissionBoard = GameUtils.AddChild(UIStateComm.Instance.UiRoot, prefab);
    }

    public void LoadPage(List<MissionContentBrief> data, System.Action<MissionContentBrief> OnAccept, System.Action OnCancel)
    {
        // Must follow ShowMissionBoard, since MissionBoard is null until then.
        MissionBoard.GetComponent<MissionBoardUICtr>().Load(data, OnAccept, OnCancel);
    }

	public override void OnEsc()
	{
		MissionBoardUICtr ctr = MissionBoard.GetComponent<MissionBoardUICtr>();
		if(ctr.pageOpen) ctr.ExitPage();
		else Module<RensaTia.SceneItemManager>.Self.curMissionBoard.Exit();
	}
}
