/*
 * Hosts the pausing in-game main menu. InitMainUI takes the preloaded menu object for this state
 * type and picks the page to open from objs[0]. It parents the menu under the UI root at full
 * size, shows the shared background and stores the menu's tween. Show toggles visibility,
 * ChangeIndexByHotkey switches pages or pops the state, and Pop returns the object to the preload
 * pool and hides the background.
 */
using UnityEngine;
using StateNs.StackState;
using Cyrivan.UISystemNs;
using Cyrivan.UISystemNs.MainMenu;
using Cyrivan.AudioNs;
using Cyrivan.ModuleNs;
using Cyrivan;

public class InGameMenuState: StateComponent
{
    public GameObject inGameUI;
    public GameObject itemUse;

    public override UIStateMgr.StateType type
    {
        get
        {
            return UIStateMgr.StateType.InGameMenu;
        }
    }

    public override bool GamePause
    {
        get
        {
            return true;
        }
    }

    void Start()
    {
        
    }

    public void InitMainUI()
    {
        // objs[0] must be a MainMenuPage; the cast throws on anything else.
        Cyrivan.UISystemNs.MainMenu.MainMenuPage _page = (Cyrivan.UISystemNs.MainMenu.MainMenuPage)objs[0];

        Module<AudioModule>.Self.PlayEffect2D(AudioConfig.EffectUI.OpenP);
        inGameUI = UIStatePreload.Instance.GetPreload(type);
        // max means no page was requested. Passing max opens Package, while any other page opens
        // that page.
        if (_page != Cyrivan.UISystemNs.MainMenu.MainMenuPage.max)
            inGameUI.GetComponent<Cyrivan.UISystemNs.MainMenu.MainMenuUICtr>().nextPage = _page;
        else
            inGameUI.GetComponent<Cyrivan.UISystemNs.MainMenu.MainMenuUICtr>().nextPage = Cyrivan.UISystemNs.MainMenu.MainMenuPage.Package;

        GameUtils.AddToChild(UIStateComm.Instance.uiRoot, inGameUI);
        inGameUI.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
        inGameUI.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

        UIStateComm.Instance.ShowBG(true);
        // As last sibling it draws above the other children of the root, including the background
        // just shown.
        inGameUI.GetComponent<RectTransform>().SetAsLastSibling();
        // The base state's tween is set to the menu's UIStateTween.
        tween = inGameUI.GetComponent<UIStateTween>();
    }

    public void Show(bool show)
    {
        // SetActive is called only when the requested visibility differs from the current one.
        if (inGameUI != null && inGameUI.activeSelf != show)
        {
            inGameUI.SetActive(show);
        }
    }


    public void ChangeIndexByHotkey(Cyrivan.UISystemNs.MainMenu.MainMenuPage index)
    {
        if (inGameUI == null) return;
        // The hotkey for the page already shown, or max, closes the menu by popping the state. Any
        // other page switches to it.
        if (index != inGameUI.GetComponent<Cyrivan.UISystemNs.MainMenu.MainMenuUICtr>().curPage && index != Cyrivan.UISystemNs.MainMenu.MainMenuPage.max)
            inGameUI.GetComponent<Cyrivan.UISystemNs.MainMenu.MainMenuUICtr>().ShowPage(index, true);
        else
            UIStateMgr.Instance.PopState();
    }

    public void Pop()
    {
        Module<AudioModule>.Self.PlayEffect2D(AudioConfig.EffectUI.SwitchP);
        // The object goes back to the preload pool instead of being destroyed, so it can be reused
        // on the next open.
        if (inGameUI != null)
            UIStatePreload.Instance.ReturnPreload(inGameUI);
        UIStateComm.Instance.bg.SetActive(false);
    }

	public override void OnEsc()
	{
		inGameUI.GetComponent<MainMenuUICtr> ().Exit ();
	}
}
