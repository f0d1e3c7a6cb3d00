/*
 * Runs the level selector as a pausing UI state. Setup pushes the level-select input solution,
 * creates the selector UI and gives it the mode cast from objs[0]. That mode decides both what is
 * shown and whether escape is allowed. Exit pops input and destroys the UI, and Esc pops the state
 * only when the selector allows it.
 */
using UnityEngine;
using Cyrivan;
using StateNs.StackState;
using Cyrivan.UISystemNs;
using Cyrivan.InputSolutionNs;
using Cyrivan.ModuleNs;

public class LevelSelectState : StateComponent
{
    public GameObject levelSelector;

    LevelSelectorUI levelSelectorUI;

    public override UIStateMgr.StateType type
    {
        get
        {
            return UIStateMgr.StateType.LevelSelect;
        }
    }

    public override bool GamePause
    {
        get
        {
            return true;
        }
    }

    public void Setup()
    {
        Module<InputSolutionModule>.Self.Push(SolutionType.LevelSelect);

        GameObject prefab = ResManager.Load("Prefabs/LevelSelectorUI") as GameObject;
        levelSelector = GameUtils.AddChild(Cyrivan.UISystemNs.UIStateComm.Instance.UiRoot, prefab);
        levelSelector.GetComponent<RectTransform>().sizeDelta = Vector2.zero;

        // objs[0] must be a LevelSelectorUI.StateEnum. The same value drives both Show and
        // SetCanEsC.
        LevelSelectorUI.StateEnum state = (LevelSelectorUI.StateEnum)objs[0];
        levelSelectorUI = levelSelector.GetComponent<LevelSelectorUI>();
        levelSelectorUI.Show(state);
        levelSelectorUI.SetCanEsC(state);
    }

    public void Exit()
    {
        Module<InputSolutionModule>.Self.Pop();

        GameObject.Destroy(levelSelector);
    }
    
	public override void OnEsc()
	{
	    // levelSelectorUI is assigned in Setup, so Esc must not be handled before Setup has run.
	    if (levelSelectorUI.CanEsc)
	    {
	        UIStateMgr.Instance.PopState();
	    }
	}
}
