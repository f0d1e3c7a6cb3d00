/*
 * The main gameplay UI state, with the focus, minimap, player guide, tips, engagement, dungeon and
 * VP bar overlays on. InitBattleUI creates the play UI on the first show and only toggles it
 * afterwards. DestroyBattleUI destroys it, and SubscribBattleUI adds or removes battleUIShower on
 * the player's attack state event. Esc switches to the escape panel state.
 */
using UnityEngine;
using Cyrivan;
using Cyrivan.ModuleNs;
using Cyrivan.UISystemNs;
using StateNs.StackState;

public class PlayState: StateComponent
{
    private GameObject battleUI;
    
    public override UIStateMgr.StateType type
    {
        get
        {
            return UIStateMgr.StateType.Play;
        }
    }

    public override bool focusUiTotalEnable
    {
        get
        {
            return true;
        }
    }

    public override bool miniMapEnable
    {
        get
        {
            return true;
        }
    }

    public override bool playerGuideEnable
    {
        get
        {
            return true;
        }
    }
    
    public override bool tipsEnable
    {
        get
        {
            return true;
        }
    }

    public override bool engagementUIEnable
    {
        get
        {
            return true;
        }
    }

    public override bool dungeonUIEnable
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

    public void SubscribBattleUI(bool sub)
    {
        if (sub)
        {
            // Adding twice registers the handler twice, so subscribe and unsubscribe calls should
            // pair.
            Module<Player>.Self.AttackState.eventor += battleUIShower;
        }
        else
        {
            Module<Player>.Self.AttackState.eventor -= battleUIShower;
        }
    }

    private void battleUIShower(PlayerAttackState.EventArg arg)
    {
    }

    public void InitBattleUI(bool show)
    {
        if (show)
        {
            // The UI is created once and reused; later shows only reactivate it.
            if (battleUI == null)
            {
                battleUI = GameUtils.AddChild(Cyrivan.UISystemNs.UIStateComm.Instance.UiRoot,"Prefabs/PlayUI");

				// The base state's tween is set from the play UI.
				tween = battleUI.GetComponent<UIStateTween>();

                battleUI.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
            }
            battleUI.SetActive(true);
        }
        else
        {
            // battleUI is null before the first show, so a show must come before any hide.
            battleUI.SetActive(false);
        }
    }

    public override void OnEsc()
	{
		// Opens the escape panel by changing state by type instead of popping this one.
		UIStateMgr.Instance.ChangeStateByType(UIStateMgr.StateType.EscPanel,false);
    }

    public void DestroyBattleUI()
    {
        // A destroyed object compares equal to null in Unity, so the next InitBattleUI(true)
        // creates a fresh UI.
        GameObject.Destroy(battleUI);
    }
}
