/*
 * Runs an NPC store as a pausing state. Store reads the store id from objs[0], plays the open
 * sound, creates the store UI, gives it the id and blurs the camera. Hide plays the switch sound,
 * removes the blur and destroys the store. Esc closes the buy or sell panel if it is open, and
 * pops the state only when that panel is already closed.
 */
using UnityEngine;
using Cyrivan;
using StateNs.StackState;
using Cyrivan.UISystemNs;
using Cyrivan.MessageSystem;
using Cyrivan.AudioNs;
using Cyrivan.ModuleNs;

public class NpcMarketState:StateComponent
{
    public GameObject store;

    Store_Npc_UI storeUI;

    public override UIStateMgr.StateType type
    {
        get
        {
            return UIStateMgr.StateType.NpcMarket;
        }
    }

    public override bool GamePause
    {
        get
        {
            return true;
        }
    }

    public void Hide()
    {
        Module<AudioModule>.Self.PlayEffect2D(AudioConfig.EffectUI.SwitchP);
        MessageManager.Instance.Dispatch("CameraBlur", new object[] { false }, DispatchType.IMME, 2f);
        // The null check lets Hide run even when the store was never created.
        if (store != null) GameObject.Destroy(store);
    }

    public void Store()
    {
        // objs[0] must be an int; the unboxing cast throws on any other type.
        int storeID = (int)objs[0];

        Module<AudioModule>.Self.PlayEffect2D(AudioConfig.EffectUI.OpenP);
        store = GameUtils.AddChild(Cyrivan.UISystemNs.UIStateComm.Instance.UiRoot, "Prefabs/StoreUI_NPC", true);
        
        // Centers the store on its anchors; its size stays as set in the prefab.
        store.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

        storeUI = store.GetComponent<Store_Npc_UI>();
        storeUI.SetStoreId(storeID);

        store.SetActive(true);
        MessageManager.Instance.Dispatch("CameraBlur", new object[] { true }, DispatchType.IMME, 2f);
    }

	public override void OnEsc()
	{
		base.OnEsc();
		if(this.storeUI.BuySellObj.activeSelf)
			this.storeUI.BuySellObj.SetActive(false);
		else
			Cyrivan.UISystemNs.UIStateMgr.Instance.PopState();
	}
}
