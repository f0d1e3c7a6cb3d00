/*
 * UI stack state for the treasure revealer. InitTreasureRevealer instantiates the UI under the UI
 * root and hands its controller to the TreasureRevealer singleton. A listener registered in Start
 * runs on pop: it exits the UI controller if one was created and leaves aim mode if the singleton
 * exists. Esc pops the state.
 */
using UnityEngine;
using Cyrivan.UISystemNs;
using Cyrivan.TreasureRevealerNs;

public class TreasureRevealerState : StateNs.StackState.StateComponent {
    public override Cyrivan.UISystemNs.UIStateMgr.StateType type
    {
        get
        {
            return UIStateMgr.StateType.TreasureRevealer;
        }
    }

    private GameObject treasureRevealer;

    public void InitTreasureRevealer()
    {
        var GO = ResManager.Load("Prefabs/TreasureRevealerUI");

        treasureRevealer = Cyrivan.GameUtils.AddChild(UIStateComm.Instance.UiRoot, GO, false);
        treasureRevealer.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
        Cyrivan.TreasureRevealerNs.TreasureRevealer.Instance.SetTreasureRevealerUI(treasureRevealer.GetComponent<TreasureRevealerUICtr>());
    }

    private void Start()
    {
        onPop.AddListener(() =>
        {
            // These checks cover a pop that happens before InitTreasureRevealer ran or after the
            // singleton is gone.
            if(treasureRevealer != null)
            {
                TreasureRevealerUICtr ctr = treasureRevealer.GetComponent<TreasureRevealerUICtr>();
                ctr.Exit();
            }

            if(Cyrivan.TreasureRevealerNs.TreasureRevealer.Instance != null)
            {
                Cyrivan.TreasureRevealerNs.TreasureRevealer.Instance.ExitAimMode();
            }
        });
    }

    public override void OnEsc()
    {
        base.OnEsc();
        UIStateMgr.Instance.PopState(false);
    } 
}
