/*
 * Serves as the scene-wide access point for the common HUD canvas, with Instance set in Awake. It
 * holds the HUD pieces, creates or destroys prefab panels under their parents, and shows or hides
 * them. CheckCommonUI compares two ICommonUI settings and sends each relevant flag through
 * CheckCommonUIItem, which either plays that item's tween and delays hiding until the tween
 * finishes, or calls the show or hide action at once. Cursor handling has separate steps:
 * SetCursor and SetCursorInvisableButNotLocked only store the wanted state, UpdateCursor applies
 * it according to the input device, and the focus callback together with Update delay locking
 * until the mouse is back in the window. Pause, time stop, the mission tracer and the 3D UI all
 * use one shared boolTure token.
 */
using Community.CsharpSqlite;
using Cyrivan.MessageSystem;
using Cyrivan;
using Cyrivan.ActorNs;
using Cyrivan.CustomCursorNs;
using Cyrivan.GameFlagNs;
using Cyrivan.InputSolutionNs;
using System.Collections;
using Cyrivan.Times;
using Cyrivan.TreasureRevealerNs;
using UnityEngine;
using UnityEngine.UI;

namespace Cyrivan.UISystemNs
{
[DisallowMultipleComponent]
public class UIStateComm : MonoBehaviour
{
    public CursorLockMode cursorLockMode = CursorLockMode.None;
    public bool cursorVisibleOnly = true;
    public bool cursorVisiable = false;

    /// <summary>
    /// Once this is true, the focus callback, the wait-cursor check and SetCursor all return early
    /// and leave the cursor as it is; the getter is private, so only this class reads it.
    /// </summary>
    public bool ErrorDetected { private get; set; }

    private bool windowFocusWaitForMouseEnter = false;
    private bool focus;

    /// <summary>
    /// Awake assigns this without any check, so if more than one instance wakes, Instance returns
    /// the last one.
    /// </summary>
    private static UIStateComm instance;

    public static UIStateComm Instance
    {
        get { return instance; }
    }

    private bool canSkip = true;

    /// <summary>
    /// Collects tokens that ask to hide the mission tracer; HideMissionTrace re-reads Result after
    /// each add or remove and keeps the tracer active only while Result is false.
    /// </summary>
    private BoolLogic missionTraceHideLogic = new BoolLogicOr();
    /// <summary>
    /// A single token shared as this component's key for the mission-tracer logic, the time manager
    /// and the 3D UI manager, so each matching add and remove must pass this same object.
    /// </summary>
    private BoolTrue boolTure = new BoolTrue();

    public void HideMissionTrace(bool add, BoolTrue logic)
    {
        if (add)
        {
            missionTraceHideLogic.Add(logic);
        }
        else
        {
            missionTraceHideLogic.Remove(logic);
        }

        missionTracer.SetActive(!(missionTraceHideLogic.Result));
    }

    public bool HasWakeUpMask
    {
        get
        {
            return wakeUpMask == null ? false : wakeUpMask.HasWakeUpMask;
        }
    }

    /// <summary>
    /// Every read moves the object to the end of its siblings so it draws above them; reading the
    /// property has this side effect.
    /// </summary>
    [HideInInspector]
    public GameObject DialogUIParent
    {
        get
        {
            dialogUIParent.GetComponent<RectTransform>().SetAsLastSibling();
            return dialogUIParent;
        }
    }
	/// <summary>
	/// Like DialogUIParent, each read moves uiRoot to the last sibling before returning it.
	/// </summary>
	[HideInInspector]
    public GameObject UiRoot
    {
        get
        {
            uiRoot.GetComponent<RectTransform>().SetAsLastSibling();
            return uiRoot;
        }
    }

    /// <summary>
    /// Reads false while MoviePlayer is playing, whatever value was set.
    /// </summary>
    public bool CanSkip
    {
        get
        {
            return canSkip && !MoviePlayer.GetInstance.playing;
        }
		set
		{
			canSkip = value;
		}
    }

    public Camera UICam
    {
        get { return uiCam; }
    }

    public GameObject model;
    public Camera uiCam;
    public RectTransform rect;
    public Canvas canvas;
    public CanvasScaler canvasScaler;
    public GameObject uiRoot;
    public GameObject camMosak;
    public Image colorMask;
    public GameObject miniMapNode;
    public GameObject miniMap;
    public GameObject mapInfo;
    public GameObject miniMapPrefab;
    public GameObject bg;
	public GameObject missionTracer;
    public ItemTipsCtr itemTips;
    public RectTransform camSaturation;
    public GameObject numOption;
    public GameObject focusUI;

    [SerializeField]
	public GameObject focusUIBubble;
	[SerializeField]
	public GameObject focusUIHitNum;

    public DialogChoiceUICtr dialogChoice;
    public GameObject dialogUIParent;
    public DialogUICtr dialogUI;
    public GameObject messageUI;
    public GameObject storyChoice;
    public GameObject missionChoice;
    public GameObject npcMenu;
    [SerializeField]
    private FestivalTipMgr festivalTip;
    [SerializeField]
    GameObject playerGuideParent;
    [SerializeField]
    private GameObject messageUIParent;
    [SerializeField]
    private GameObject messageUIRoot;
    [SerializeField]
    PlayerLevelUpDisplay playerLevelUpDisplay;
    [SerializeField]
    GameObject engagementUIParent;
    [SerializeField]
    GameObject dungeonInfoUIParent;
    [SerializeField]
    GameObject vpBar;
    [SerializeField]
    WakeUpMask wakeUpMask;
    [SerializeField]
    CenterInfoQueueManager centerInfo;
    [SerializeField]
    Actor3DUIMgr actor3dUIMgr;

    public bool Composeing;

    public UIStateTween.TweenConfig mapTween;
    public UIStateTween.TweenConfig messageTween;
    public UIStateTween.TweenConfig playerGuideTween;
    public UIStateTween.TweenConfig engagementUITween;
    public UIStateTween.TweenConfig dungeonInfoTween;
    public UIStateTween.TweenConfig vpBarTween;
    private void Awake()
    {
        AAFQMenu.debugRaycast = true;
        instance = this;
        // Seeds the focus flag that UpdateWaitCursor checks, so it has a value before any focus
        // callback arrives.
        focus = Application.isFocused;
        rect = GetComponent<RectTransform>();
    }

    private GameObject mask;

    private void Start()
    {
        // ShowMessageUI toggles, so this call creates the message panel only if messageUI was left
        // unassigned and destroys an assigned one.
        ShowMessageUI();
    }

    public void ShowBG(bool isActive)
    {
        if(bg != null)
            bg.SetActive(isActive);
    }

    public void PauseGame(BoolTrue pausingLocker)
    {
        // The blur follows whether the Pause flag is still set after this locker is added, not
        // this call alone; ResumeGame does the same after removing it.
        Singleton<GameRunner>.Instance.Stop();
        Singleton<GameFlag>.Instance.Add(Flag.Pause, pausingLocker);
        CameraBlur(Singleton<GameFlag>.Instance.HasFlag(Flag.Pause));
    }

    public void ResumeGame(BoolTrue pausingLocker)
    {
        Singleton<GameRunner>.Instance.Resume();
        Singleton<GameFlag>.Instance.Remove(Flag.Pause, pausingLocker);
        CameraBlur(Singleton<GameFlag>.Instance.HasFlag(Flag.Pause));
    }

    public void CameraBlur(bool blur)
    {
        MessageSystem.MessageManager.Instance.Dispatch("CameraBlur", new object[] { blur }, DispatchType.IMME, 2.0f);
    }

	public void ShowMiniMap()
	{
		// The first call instantiates the minimap prefab and the MapInfo prefab; later calls
		// reactivate the existing minimap. MapInfo starts hidden in both cases.
		if(miniMap == null)
		{
			miniMap = GameUtils.AddChild(miniMapNode, miniMapPrefab, false);
            mapInfo = GameUtils.AddChild(miniMapNode, ResManager.Load("Prefabs/MapInfo"), false);
            mapInfo.SetActive(false);
		}
		else
		{
			miniMap.SetActive(true);
            mapInfo.SetActive(false);
		}

        // Removes the shared token and re-applies the tracer's active state from the hide logic's
        // Result.
        Instance.HideMissionTrace(false, boolTure);
	}

	public void HideMiniMap()
	{
		// Does nothing if ShowMiniMap has never run. The tracer is switched off directly, without
		// changing the hide-token logic, so the next ShowMiniMap decides its state again.
		if(miniMap != null)
		{
			miniMap.SetActive(false);
            mapInfo.SetActive(false);

            //小地图关闭时屏蔽掉任务追踪UI
            missionTracer.SetActive(false);
		}
	}

    public Vector2 GetMousePosInCanvas()
    {
        // Normalizes the mouse to 0..1 and shifts it so the origin is the canvas centre. Example:
        // on a 1920x1080 screen with a 1920x1080 canvas, mouse (1440, 270) gives (0.75, 0.25),
        // then (480, -270).
        Vector2 pos = new Vector2(Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height);
        return new Vector2((pos.x - 0.5f) * ((canvas.transform as RectTransform).sizeDelta.x), (pos.y - 0.5f) * ((canvas.transform as RectTransform).sizeDelta.y));
    }

    public void ShowMissionActHint(bool show)
    {
        centerInfo.gameObject.SetActive(show);
    }
   
    public void SetDialogChoiceEnable(bool enable)
    {
		if(enable)
			dialogChoice.BeforeEnable();
		else
			dialogChoice.BeforeDisable();
		
		// The controller's BeforeEnable or BeforeDisable runs before the object's active state
		// changes.
		dialogChoice.gameObject.SetActive(enable);
	}

    public void SetTimeManagerActive(bool enable)
    {
        // Enabling removes the time stop held under the shared token; disabling adds it.
        if (enable)
            ModuleNs.Module<TimeManager>.Self.RemoveTimeStop(boolTure);
        else
            ModuleNs.Module<TimeManager>.Self.AddTimeStop(boolTure);
    }

    public void ShowEmoji(Transform target, int id)
    {
        FocusUICtr.ShowEmoji(target, id);
    }

    void ShowPlayerGuide(bool enable)
    {
        playerGuideParent.SetActive(enable);
    }

    public void PlayerLevelUp(BasicActorAttrGroup oldAttr, BasicActorAttrGroup newAttr, int curLevel)
    {
        centerInfo.ShowLevelUp(oldAttr, newAttr, curLevel);
    }

    public void SetEngagementUI(bool active)
    {
        // The parent is cleared on both paths, so turning the panel off removes it and turning it
        // on replaces any earlier one; a zero sizeDelta makes the new rect the size of its anchor
        // area.
        GameUtils.ClearChildren(engagementUIParent);
        if (active == true)
        {
            var GO = ResManager.Load("Prefabs/EngagementUI");

            var obj = GameUtils.AddChild(engagementUIParent, GO, false);
            obj.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
        }
    }

    public void SetDungeonUI(bool active)
    {
        GameUtils.ClearChildren(dungeonInfoUIParent);
        if (active == true)
        {
            var GO = ResManager.Load("Prefabs/DungeonInfoUI");

            var obj = GameUtils.AddChild(dungeonInfoUIParent, GO, false);
            obj.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
        }
    }

    public void ShowMessageUI()
    {
        // Toggles: creates the panel under messageUIParent when none exists, otherwise destroys
        // it; once the destroy completes, Unity's null check on messageUI is true again and the
        // next call recreates the panel.
        if (null == messageUI)
        {
            var GO = ResManager.Load("Prefabs/MessageUI");

            messageUI = GameUtils.AddChild(messageUIParent, GO, false);
            messageUI.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
        }
        else
        {
            Destroy(messageUI);
        }
    }

    public void ShowMessageLabel(object[] o)
    {
        // Creates the panel on demand before setting the label.
        if (null == messageUI)
            ShowMessageUI();
        messageUI.GetComponent<MessageUICtr>().SetLabel(o);
    }

    public void ResetMessageLabel()
    {
        // Unlike the other message methods, this one does not create the panel when it is missing.
        messageUI.GetComponent<MessageUICtr>().ResetLabel();
    }

    //消息收起
    public void SetTipEnable(bool enable)
    {
        if(messageUI == null)
        {
            ShowMessageUI();
        }

        // Turning tips off stops tip updates and makes messageUIRoot fully transparent through its
        // CanvasGroup, without deactivating anything.
        messageUI.GetComponent<MessageUICtr>().enableUpdateTips = enable;
        messageUIRoot.GetComponent<CanvasGroup>().alpha = enable ? 1 : 0;
    }

    /// <summary>
    /// With a tween config and ignoreTween false, showing calls itemEnable at once and hiding waits
    /// for the tween's onFinished to call itemDisable; otherwise the matching action runs
    /// immediately. TweenCommonUI is evaluated before ignoreTween, so the tween still plays when
    /// ignoreTween is true, and only the actions switch to running at once.
    /// </summary>
    private void CheckCommonUIItem(UIStateTween.TweenConfig tweenConfig, bool show, System.Action itemEnable, System.Action itemDisable, bool ignoreTween)
    {
        if(tweenConfig != null && TweenCommonUI(tweenConfig, show) && !ignoreTween)
        {
            if(show && itemEnable != null)
            {
                itemEnable();
            }
            // Assigning onFinished replaces any earlier handler, so only the latest call's hide
            // action runs when the tween ends.
            tweenConfig.tween.onFinished = (o) => 
            {
                if(!show && itemDisable != null)
                {
                    itemDisable();
                }
            };
        }
        else
        {
            if(show)
            {
                if(itemEnable != null)
                {
                    itemEnable();
                }
            }
            else
            {
                if(itemDisable != null)
                {
                    itemDisable();
                }
            }
        }
    }

    /// <summary>
    /// Same flow as the overload above, but with one action that takes the show flag.
    /// </summary>
    private void CheckCommonUIItem(UIStateTween.TweenConfig tweenConfig, bool show, System.Action<bool> action, bool ignoreTween)
    {
        if (tweenConfig != null && TweenCommonUI(tweenConfig, show) && !ignoreTween)
        {
            if (show && action != null)
            {
                action(true);
            }
            tweenConfig.tween.onFinished = (o) =>
            {
                if (!show && action != null)
                {
                    action(false);
                }
            };
        }
        else
        {
            if (show)
            {
                if (action != null)
                {
                    action(true);
                }
            }
            else
            {
                if (action != null)
                {
                    action(false);
                }
            }
        }
    }

    /// <summary>
    /// With no previous state every item is applied; otherwise an item is applied only if its flag
    /// differs and the new value equals push. Example: push true with miniMap going false to true
    /// shows the minimap, while push true with true to false skips it.
    /// </summary>
    public void CheckCommonUI(ICommonUI from, ICommonUI to, bool push, bool ignoreTween)
    {
        if(from == null || from.focusUiTotalEnable != to.focusUiTotalEnable && to.focusUiTotalEnable == push)
        {
            CheckCommonUIItem(null, to.focusUiTotalEnable, focusUI.SetActive, ignoreTween);
        }   

        if(from == null || from.focusUiBubbleEnable != to.focusUiBubbleEnable && to.focusUiBubbleEnable == push)
        {
			CheckCommonUIItem(null, to.focusUiBubbleEnable, focusUIBubble.SetActive, ignoreTween);
        }

        if(from == null || from.focusUiHitNumEnable != to.focusUiHitNumEnable && to.focusUiHitNumEnable == push)
        {
			CheckCommonUIItem(null, to.focusUiHitNumEnable, focusUIHitNum.SetActive, ignoreTween);
        }

        if(from == null || from.miniMapEnable != to.miniMapEnable && to.miniMapEnable == push)
        {
            CheckCommonUIItem(mapTween, to.miniMapEnable, ShowMiniMap, HideMiniMap, ignoreTween);
        }

        if(from == null || from.tipsEnable != to.tipsEnable && to.tipsEnable == push)
        {
            CheckCommonUIItem(messageTween, to.tipsEnable, SetTipEnable, ignoreTween);
        }

        if (from == null || from.missionSpecialitemEnable != to.missionSpecialitemEnable && to.missionSpecialitemEnable == push)
        {
            CheckCommonUIItem(null, to.missionSpecialitemEnable, ShowMissionActHint, ignoreTween);
        }

        if(from == null || from.playerGuideEnable != to.playerGuideEnable && to.playerGuideEnable == push)
        {
            CheckCommonUIItem(playerGuideTween, to.playerGuideEnable, ShowPlayerGuide, ignoreTween);
        }

        if(from == null || from.engagementUIEnable != to.engagementUIEnable && to.engagementUIEnable == push)
        {
            // Engagement, dungeon and VP bar pass no action, so only their tweens change them.
            CheckCommonUIItem(engagementUITween, to.engagementUIEnable, null, ignoreTween);
        }

        if(from == null || from.dungeonUIEnable != to.dungeonUIEnable && to.dungeonUIEnable == push)
        {
            CheckCommonUIItem(dungeonInfoTween, to.dungeonUIEnable, null, ignoreTween);
        }

        if(from == null || from.vpBarEnable != to.vpBarEnable && to.vpBarEnable == push)
        {
            CheckCommonUIItem(vpBarTween, to.vpBarEnable, null, ignoreTween);
        }
    }

    /// <summary>
    /// Showing calls SetBegin(true) and then Play(true); hiding only calls Play(false). Both
    /// branches return true.
    /// </summary>
    bool TweenCommonUI(UIStateTween.TweenConfig tween, bool OnEnable)
    {
        if (OnEnable)
        {
            tween.tween.SetBegin(true);
            tween.tween.Play(true);
            return true;
        }
        else
        {
            tween.tween.Play(false);
            return true;
        }
    }
	void Update () 
	{
        UpdateWaitCursor();
    }

    // The HUD's marks follow what is in view once the frame's camera has moved, while they show.
    void LateUpdate()
    {
        if (focusUI.activeInHierarchy)
        {
            focusUI.GetComponent<FocusUICtr>().FocusLateUpdate();
        }
    }

    int resWidth;
    int resHeight;
    bool isFullScreen;
    private void ResolutionChangeDetect()
    {
        var needReset = false;
        if (resWidth != Screen.width)
        {
            resWidth = Screen.width;
            needReset = true;
        }
        else if (resHeight != Screen.height)
        {
            resHeight = Screen.height;
            needReset = true;
        }
        else if (isFullScreen != Screen.fullScreen)
        {
            isFullScreen = Screen.fullScreen;
            needReset = true;
        }

        if (needReset)
        {
            StartCoroutine(ResetConfined());
        }
    }

    bool resetingConfined = false;
    /// <summary>
    /// For one frame UpdateCursor applies lock mode None, and on the next frame it applies the
    /// stored mode again.
    /// </summary>
    IEnumerator ResetConfined()
    {
        resetingConfined = true;
        UpdateCursor();
        yield return null;
        resetingConfined = false;
        UpdateCursor();
    }

    [Header("CMD")]
    [SerializeField]
    private GameObject UIHideAllRoot;
    [SerializeField]
    private GameObject UIHideIndicatorRoot;
    [SerializeField]
    private GameObject UIHideInteractHintRoot;

    public void SetAllUIActive(bool enable)
    {
        SetTargetUIActive(UIHideAllRoot, enable);
    }

    public void SetIndicatorUIActive(bool enable)
    {
        SetTargetUIActive(UIHideIndicatorRoot, enable);
        actor3dUIMgr.SetActive(boolTure, enable);
    }

    public void SetInteractHintUIActive(bool enable)
    {
        SetTargetUIActive(UIHideInteractHintRoot, enable);
    }

    /// <summary>
    /// Adds a CanvasGroup if the target has none; only alpha changes, so the objects stay active.
    /// </summary>
    private void SetTargetUIActive(GameObject target, bool enable)
    {
        CanvasGroup group = target.GetComponent<CanvasGroup>();
        if (group == null)
        {
            group = target.AddComponent<CanvasGroup>();
        }
        group.alpha = enable ? 1 : 0;
    }

    /// <summary>
    /// On gaining focus with the mouse outside the window, applying the stored lock and visibility
    /// is left to UpdateWaitCursor; losing focus frees and shows the cursor and cancels any pending
    /// wait.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        this.focus = focus;
        if (ErrorDetected)
            return;

        if (focus)
        {
            if (!IsMouseInWindow())
            {
                windowFocusWaitForMouseEnter = true;
            }
            else
            {
                CustomCursor.lockState = cursorLockMode;
                CustomCursor.visible = cursorVisiable;
            }
        }
        else
        {
            windowFocusWaitForMouseEnter = false;
            CustomCursor.lockState = CursorLockMode.None;
            CustomCursor.visible = true;
        }
    }

    bool IsMouseInWindow()
    {
        // Input.mousePosition is in screen pixels with the origin at bottom-left, so a rect from
        // (0,0) to the screen size tests whether the pointer is inside the game window.
        return new Rect(0, 0, Screen.width, Screen.height).Contains(Input.mousePosition);
    }

    void UpdateWaitCursor()
    {
        if (ErrorDetected)
            return;

        // Applies the delayed cursor state on the first frame the window has focus and the mouse
        // is inside it.
        if (windowFocusWaitForMouseEnter && focus && IsMouseInWindow())
        {
            windowFocusWaitForMouseEnter = false;
            CustomCursor.lockState = cursorLockMode;
            CustomCursor.visible = cursorVisiable;
        }
    }

    public void SetCursorInvisableButNotLocked(bool visable)
    {
        // Only stores the flag; UpdateCursor ANDs it with cursorVisiable for visibility and leaves
        // the lock mode alone.
        cursorVisibleOnly = visable;
    }

    public void SetCursor(bool visable)
    {
        if (ErrorDetected)
            return;

        // Visible maps to Confined and hidden to Locked; the values are only stored, and
        // UpdateCursor or a focus change applies them.
        cursorLockMode = visable ? CursorLockMode.Confined : CursorLockMode.Locked;
        cursorVisiable = visable;
    }

    public void UpdateCursor()
    {
        // On any device other than mouse and keyboard the cursor is hidden and locked regardless
        // of the stored settings; each property is written only when it differs from the wanted
        // value.
        if (Singleton<InputDeviceDetector>.Instance.CurDevice != InputDevice.MouseKeyboard)
        {
            if (CustomCursor.visible)
            {
                CustomCursor.visible = false;
            }
        }
        else if (CustomCursor.visible != (cursorVisiable && cursorVisibleOnly))
        {
            CustomCursor.visible = cursorVisiable && cursorVisibleOnly;
        }

        if (Singleton<InputDeviceDetector>.Instance.CurDevice != InputDevice.MouseKeyboard)
        {
            if (CustomCursor.lockState != CursorLockMode.Locked)
            {
                CustomCursor.lockState = CursorLockMode.Locked;
            }
        }
        else if (CustomCursor.lockState != (resetingConfined ? CursorLockMode.None : cursorLockMode))
        {
            // While ResetConfined runs, the lock is None instead of the stored mode.
            CustomCursor.lockState = resetingConfined ?  CursorLockMode.None : cursorLockMode;
        }
    }
}
}
