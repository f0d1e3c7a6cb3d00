/*
 * A cursorless state for the slot machine. SlotMachine pushes the slot machine input solution and
 * Destroy pops it. Esc is overridden to do nothing, so the escape key has no effect here.
 */
using UnityEngine;
using Cyrivan;
using Cyrivan.ModuleNs;
using StateNs.StackState;
using Cyrivan.UISystemNs;
using Cyrivan.InputSolutionNs;

public class SlotMachineState:EmptyNoCursorState
{
    public override UIStateMgr.StateType type
    {
        get
        {
            return UIStateMgr.StateType.SlotMachine;
        }
    }

    public void SlotMachine()
    {
        Module<InputSolutionModule>.Self.Push(SolutionType.SlotMachine);
    }

    public void Destroy()
    {
        Module<InputSolutionModule>.Self.Pop();
    }

	public override void OnEsc()
	{
		
	}
}
