/*
 * Shows the transport map as a standalone pausing state. ShowUI creates the map and, if given one,
 * points it at the map in objs[0]. It then blurs the camera through the message system and pushes
 * the standalone map input solution. Exit pops input, removes the blur and destroys the map.
 */
using UnityEngine;
using Cyrivan;
using Cyrivan.ModuleNs;
using StateNs.StackState;
using Cyrivan.InputSolutionNs;
using Cyrivan.UISystemNs;
using Cyrivan.MapNs;

public class MapStandAloneState : StateComponent
{
    public GameObject map;

    public override UIStateMgr.StateType type
    {
        get
        {
            return UIStateMgr.StateType.MapStandAlone;
        }
    }

    public override bool GamePause
    {
        get
        {
            return true;
        }
    }

    public void ShowUI()
    {
        map = GameUtils.AddChild(Cyrivan.UISystemNs.UIStateComm.Instance.UiRoot, "Prefabs/TransportMap");
        map.transform.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
        // objs may be empty. The current transport is set only when a first argument exists, and
        // that argument must be an IMap.
        if (objs.Length > 0)
        {
            map.GetComponent<TransportMapViewer>().SetCurTransPort((IMap)objs[0]);
        }
        map.SetActive(true);
        // Sends true to CameraBlur at once; Exit sends false with the same dispatch type and delay
        // to undo it.
        Cyrivan.MessageSystem.MessageManager.Instance.Dispatch("CameraBlur", new object[] { true }, Cyrivan.MessageSystem.DispatchType.IMME, 2f);

        Module<InputSolutionModule>.Self.Push(SolutionType.WholeMap_StandAlone);
    }

    public void Exit()
    {
        Module<InputSolutionModule>.Self.Pop();

        Cyrivan.MessageSystem.MessageManager.Instance.Dispatch("CameraBlur", new object[] { false }, Cyrivan.MessageSystem.DispatchType.IMME, 2f);
        GameObject.Destroy(map);
    }

	public override void OnEsc()
	{
		// Escape always pops this state, with no check on the map UI.
		Cyrivan.UISystemNs.UIStateMgr.Instance.PopState();
	}
}
