/*
 * Shows a letter as a pausing UI state. StartUI loads the letter prefab under the UI root and
 * gives the letter controller the text for the id in objs[0]. The controller's close callback pops
 * this state. ShowUI toggles the letter and pushes or pops the dialog input solution to match, and
 * EndUI destroys it.
 */
using UnityEngine;
using Cyrivan;
using Cyrivan.ModuleNs;
using StateNs.StackState;
using Cyrivan.EventNs;
using Cyrivan.UISystemNs;
using Cyrivan.InputSolutionNs;

public class LetterState: StateComponent
{
    public GameObject letter;
    static CallBack eiv;

    public override UIStateMgr.StateType type
    {
        get
        {
            return UIStateMgr.StateType.Letter;
        }
    }

    public override bool GamePause
    {
        get
        {
            return true;
        }
    }

    public void StartUI()
    {
        ShowLetter();
    }

    public void ShowUI(bool enable)
    {
        letter.SetActive(enable);

        // Each show pushes and each hide pops, so calls should alternate to keep the input stack
        // balanced.
        if (enable) Module<InputSolutionModule>.Self.Push(SolutionType.Dialog);
        else        Module<InputSolutionModule>.Self.Pop();
    }

    public void EndUI()
    {
        GameObject.Destroy(letter);
    }

    public void ShowLetter()
    {
        GameObject prefab = ResManager.Load("Prefabs/LetterUI") as GameObject;
        letter = GameUtils.AddChild(Cyrivan.UISystemNs.UIStateComm.Instance.UiRoot, prefab);
        letter.GetComponent<RectTransform>().sizeDelta = Vector2.zero;

        // objs[0] is an int text id. It is used to fetch the string and is also passed as the last
        // argument.
        letter.GetComponent<LetterUICtr>().ShowLetter(TextMgr.GetStr((int)objs[0]), () =>
		{
			UIStateMgr.Instance.PopState();
		}, (int)objs[0]);
    }
}
