/*
 * Engagement mini-game state that pauses time and shows the VP bar and focus bubbles. EnterUI
 * loads the EngagementGameUI prefab, stretches it to its anchors and starts the game, with objs[0]
 * as the game type and objs[1] as the runner. Exit destroys the panel, and Esc is handed to the
 * panel's own exit attempt.
 */
using UnityEngine;
using StateNs.StackState;
using Cyrivan;
using Cyrivan.UISystemNs;
using Cyrivan.MessageSystem;

public class EngagementGameState : StateComponent
{
    /// <summary>
    /// The spawned panel; SetUIActive, Exit and OnEsc rely on EnterUI having run first.
    /// </summary>
    GameObject display;
    EngagementGameUICtr engagementUI;

    public override UIStateMgr.StateType type
    {
        get { return UIStateMgr.StateType.EngagementGame; }
    }

    protected override bool TimePauseInternal
    {
        get
        {
            return true;
        }
    }

    public override bool focusUiBubbleEnable
    {
        get
        {
            return true;
        }
    }

    public override bool vpBarEnable
    {
        get
        {
            return true;
        }
    }

    public void EnterUI()
    {
        var engagementGameUI = ResManager.Load("Prefabs/EngagementGameUI");
        display = GameUtils.AddChild(UIStateComm.Instance.UiRoot, engagementGameUI, false);
        (display.transform as RectTransform).sizeDelta = Vector2.zero;
        engagementUI = display.GetComponent<EngagementGameUICtr>();
        engagementUI.ShowGame((Cyrivan.EngagementsNs.GameNs.EngagementGameManager.GameType)objs[0], (Cyrivan.EngagementsNs.GameNs.EngagementGameRunner)objs[1]);
    }

    public void SetUIActive(bool active)
    {
        display.SetActive(active);
    }

    public void Exit()
    {
        GameObject.Destroy(display);
    }

    public override void OnEsc()
    {
        engagementUI.TryExitGameUI();
    }
}
