/*
 * Death screen state that pauses the game. InitDeadMenu sends CameraAshed true, then through a
 * TaskRunner task moves the camera-mosaic layer to the top and adds the DeadUI prefab under the UI
 * root. RemoveDeadUI destroys that object and sends CameraAshed false.
 */
using UnityEngine;
using System;
using StateNs.StackState;
using Cyrivan.UISystemNs;
using Cyrivan.MessageSystem;
using Cyrivan;

public class DeadState : StateComponent
{
    [SerializeField]
	private GameObject deadUI;

	public override UIStateMgr.StateType type
	{
		get
		{
			return UIStateMgr.StateType.DeadUI;
		}
	}

    public override bool GamePause
    {
        get
        {
            return true;
        }
    }

	public void InitDeadMenu()
	{
		MessageManager.Instance.Dispatch ("CameraAshed", new object[] { true }, DispatchType.IMME, 2f);
        // deadUI is assigned only when this task runs, not when InitDeadMenu returns.
        Singleton<TaskRunner>.Instance.RunTask(() => 
        {
            // reset layer
            RectTransform rectTransform = UIStateComm.Instance.camMosak.GetComponent<RectTransform>();
            rectTransform.SetAsLastSibling();

		    var deadMenu = ResManager.Load("Prefabs/DeadUI");
		    deadUI = GameUtils.AddChild(UIStateComm.Instance.UiRoot, deadMenu, false);
        }, 2f);
	}

	public void RemoveDeadUI()
	{
		UnityEngine.Object.Destroy (deadUI);
		MessageManager.Instance.Dispatch ("CameraAshed", new object[] { false }, DispatchType.IMME, 2f);
	}
}
