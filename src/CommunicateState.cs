using System;
using System.Collections.Generic;
using StateNs.StackState;
using Cyrivan;
using Cyrivan.Conversations;
using Cyrivan.ModuleNs;
using Cyrivan.UISystemNs;
using Cyrivan.InputSolutionNs;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The talk menu of a villager (ShowCommunicateChoice: the choices' texts, the callback, the
/// villager and the choices), with the talk's own input while it is on top: one button per
/// choice (one that can't be clicked is shown but takes no click); a click closes the menu, then
/// hands the choice's index to the callback. Esc is the last choice, Leave.
/// </summary>
public class CommunicateState : StateComponent
{
    [SerializeField]
    GameObject menu;
    [SerializeField]
    Button choice;

    readonly List<GameObject> buttons = new List<GameObject>();
    List<ConvBChoice> choices;
    Action<int> callBack;

    public override UIStateMgr.StateType type
    {
        get
        {
            return UIStateMgr.StateType.CommunicateUI;
        }
    }

    public void EnterUI()
    {
        Module<InputSolutionModule>.Self.Push(SolutionType.CommunityUI);
        Show();
    }

    public void Exit()
    {
        Hide();
        Module<InputSolutionModule>.Self.Pop();
    }

    public override void OnEsc()
    {
        if (callBack != null)
        {
            Choose(choices.Count - 1);
        }
    }

    void Show()
    {
        List<string> texts = (List<string>)objs[0];
        callBack = (Action<int>)objs[2];
        choices = (List<ConvBChoice>)objs[4];
        for (int i = 0; i < texts.Count; i++)
        {
            int index = i;
            Button button = GameUtils.AddChild(menu, choice.gameObject).GetComponent<Button>();
            button.gameObject.SetActive(true);
            button.interactable = choices[i].canClick;
            button.GetComponent<TextMeshProUGUI>().text = texts[i];
            button.onClick.AddListener(() => Choose(index));
            buttons.Add(button.gameObject);
        }
        menu.SetActive(true);
    }

    void Hide()
    {
        foreach (GameObject button in buttons)
        {
            Destroy(button);
        }
        buttons.Clear();
        menu.SetActive(false);
        callBack = null;
    }

    /// <summary>
    /// A choice is taken once: the menu's buttons take no more clicks until it comes up again.
    /// </summary>
    public void Choose(int index)
    {
        if (callBack == null || !choices[index].canClick)
        {
            return;
        }
        Action<int> chosen = callBack;
        callBack = null;
        UIStateMgr.Instance.PopState();
        chosen(index);
        // The talk may come back to its menu at once (a chat with nothing to say): the state is
        // on top again with no change to play, so the menu is shown anew here.
        if (UIStateMgr.Instance.currentState == this && !UIStateMgr.Instance.WaitingForStateChange)
        {
            Hide();
            Show();
        }
    }
}
