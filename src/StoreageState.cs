/*
 * Shows a storage unit as a pausing state. Storeage reads the unit and a name from objs and plays
 * the open sound. It creates the storage UI from a temporarily inactive prefab, sets its data,
 * activates it and blurs the camera. A pop listener added in Start plays the switch sound, removes
 * the blur and destroys the UI; Esc pops the state.
 */
using UnityEngine;
using Cyrivan;
using Cyrivan.ModuleNs;
using StateNs.StackState;
using Cyrivan.UISystemNs;
using Cyrivan.HomeNs;
using Cyrivan.MessageSystem;
using Cyrivan.AudioNs;

public class StoreageState:StateComponent
{
    public GameObject storeage;

    public override UIStateMgr.StateType type
    {
        get
        {
            return UIStateMgr.StateType.Storeage;
        }
    }

    public override bool GamePause
    {
        get
        {
            return true;
        }
    }

    // Use this for initialization
    void Start()
    {
        // Added once when the component starts, so each later pop cleans up the UI and the blur.
        onPop.AddListener(() => 
        {
            Module<AudioModule>.Self.PlayEffect2D(AudioConfig.EffectUI.SwitchP);
            MessageManager.Instance.Dispatch("CameraBlur", new object[] { false }, DispatchType.IMME, 2f);
            if (storeage != null) GameObject.Destroy(storeage);
        });
    }

    public void Storeage()
    {
        // objs[0] must be a StorageUnit and objs[1] a string, or the casts throw.
        StorageUnit store = (StorageUnit)objs[0];
        string name = (string)objs[1];

        Module<AudioModule>.Self.PlayEffect2D(AudioConfig.EffectUI.OpenP);
        GameObject prefab = ResManager.Load("Prefabs/StoreageUI") as GameObject;
        // The prefab's active flag is saved and forced off so the instance is created inactive.
        // That way SetStoreage runs before the instance's Awake and OnEnable, and the prefab's
        // flag is restored afterwards.
        bool _active = prefab.activeSelf;
        prefab.SetActive(false);
        storeage = GameUtils.AddChild(Cyrivan.UISystemNs.UIStateComm.Instance.UiRoot, prefab, true);
        storeage.GetComponent<StoreageUICtr>().SetStoreage(store,name);
        storeage.SetActive(true);
        prefab.SetActive(_active);

        // Centers the panel on its anchors; its size stays as set in the prefab.
        storeage.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

        MessageManager.Instance.Dispatch("CameraBlur", new object[] { true }, DispatchType.IMME, 2f);
    }

	public override void OnEsc()
	{
		base.OnEsc();
		Cyrivan.UISystemNs.UIStateMgr.Instance.PopState();
	}
}
