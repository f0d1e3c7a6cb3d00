/*
 * Engagement menu state. EngagementUI adds the EngagementUI prefab under the UI root with zero
 * size delta, and Exit destroys it. Esc runs the base handler, then asks UIStateMgr to pop the
 * state.
 */
using UnityEngine;
using Cyrivan.UISystemNs;
using StateNs.StackState;
using Cyrivan.MessageSystem;
using Cyrivan;

public class EngagementState : StateComponent
{
    private GameObject Engagement;
    public override UIStateMgr.StateType type
    {
        get
        {
            return UIStateMgr.StateType.Engagement;
        }
    }

    public void EngagementUI()
    {
        var engagementUI = ResManager.Load("Prefabs/EngagementUI");
        Engagement = GameUtils.AddChild(UIStateComm.Instance.UiRoot, engagementUI, false);       
        Engagement.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
    }

    public void Exit()
    {
        UnityEngine.Object.Destroy(Engagement);
    }

    public override void OnEsc()
    {
        base.OnEsc();
        UIStateMgr.Instance.PopState(false);
    }
}
