/*
 * Shows the password door UI. PasswordDoor puts the prefab, centered, under the UI root and pushes
 * the base UI input solution. Destroy removes it and pops input, and Esc pops the state.
 */
using UnityEngine;
using Cyrivan;
using Cyrivan.ModuleNs;
using StateNs.StackState;
using Cyrivan.UISystemNs;
using Cyrivan.InputSolutionNs;

public class PasswordDoorState:StateComponent
{
    public GameObject passwordDoorUI;

    public override UIStateMgr.StateType type
    {
        get
        {
            return UIStateMgr.StateType.PasswordDoor;
        }
    }

    public void PasswordDoor()
    {
        // Uses Unity's Resources.Load directly; the as cast yields null if the asset is missing or
        // not a GameObject.
        GameObject prefab = Resources.Load("Prefabs/PasswordUI") as GameObject;
        passwordDoorUI = GameUtils.AddChild(Cyrivan.UISystemNs.UIStateComm.Instance.UiRoot, prefab);
        // Only the position is reset; the prefab's size is kept.
        passwordDoorUI.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

        Module<InputSolutionModule>.Self.Push(SolutionType.UIBase);
    }

    public void Destroy()
    {
        GameObject.Destroy(passwordDoorUI);

        Module<InputSolutionModule>.Self.Pop();
    }

	public override void OnEsc()
	{
		UIStateMgr.Instance.PopState();
	}
}
