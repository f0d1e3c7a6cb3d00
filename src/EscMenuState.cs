/*
 * Pause menu state that pauses the game and hides mission special items. InitEscMenu pushes the UI
 * input solution, raises the camera-mosaic layer, spawns the Esc panel and enters dead mode when
 * objs[1] is true. ShowEscMenu blurs the camera, pauses audio and opens the archive when objs[0]
 * is true. Sub-panels hide the menu while open and show it again on close. Esc closes a sub-panel
 * first; otherwise it pops the state, except in dead mode.
 */
using UnityEngine;
using StateNs.StackState;
using Cyrivan.UISystemNs;
using Cyrivan.MessageSystem;
using Cyrivan;
using Cyrivan.AudioNs;
using Cyrivan.EventNs;
using Cyrivan.ModuleNs;
using Cyrivan.InputSolutionNs;

public class EscMenuState : StateComponent
{
    /// <summary>
    /// A non-null panel field means that panel is open; each close callback sets its field back to
    /// null so the panel can be opened again.
    /// </summary>
    public GameObject archiveUI;
	public GameObject optionUI;
    public GameObject guideContentUI;
    private GameObject EscMenu;
	/// <summary>
	/// Set by InitEscMenu; while true, Esc with no sub-panel open does nothing.
	/// </summary>
	private bool isDeadMode;

	public override UIStateMgr.StateType type
	{
		get
		{
			return UIStateMgr.StateType.EscPanel;
		}
	}

    public override bool GamePause
    {
        get
        {
            return true;
        }
    }

    public override bool missionSpecialitemEnable
    {
        get
        {
            return false;
        }
    }

    void Start()
    {
        // Runs when the state is popped. It removes the menu and any open archive or option panel,
        // then pops the input solution that InitEscMenu pushed.
        onPop.AddListener(() =>
        {
            Destroy(EscMenu);
            if (archiveUI != null)
            {
                Destroy(archiveUI);
            }
            if (optionUI != null)
            {
                Destroy(optionUI);
            }
            Module<InputSolutionModule>.Self.Pop();
            // The push's arguments (the death's dead mode) go with it; a later Esc gives none.
            objs = null;
        });
    }
    
    /// <summary>
    /// An extra push or pop of the UI input solution for callers, separate from InitEscMenu's push;
    /// every true needs a later false.
    /// </summary>
    public void SwitchInput(bool enter)
    {
        if (enter)
        {
            Module<InputSolutionModule>.Self.Push(Cyrivan.InputSolutionNs.SolutionType.UIBase);
        }
        else
        {
            Module<InputSolutionModule>.Self.Pop();
        }
    }

    public void InitEscMenu()
	{
        Module<InputSolutionModule>.Self.Push(Cyrivan.InputSolutionNs.SolutionType.UIBase);

        // reset layer
        RectTransform rectTransform = UIStateComm.Instance.camMosak.GetComponent<RectTransform>();
        rectTransform.SetAsLastSibling();

        var escMenu = ResManager.Load("Prefabs/EscPanel");
        EscMenu = GameUtils.AddChild(UIStateComm.Instance.UiRoot, escMenu, false);
        EscMenu.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        EscMenu.GetComponent<RectTransform>().sizeDelta = Vector2.zero;

        // Dead mode needs at least two arguments with objs[1] true. Any other case, including null
        // objs, clears the flag so an earlier death does not carry over on this reused component.
        if (objs != null && objs.Length > 1 && (bool)objs[1])
        {
            EscMenu.GetComponent<EscMenuCtr>().SetToDeadMode();
            isDeadMode = true;
        }
        else
        {
            isDeadMode = false;
        }
    }

    /// <summary>
    /// Opens the archive only if none is open. preMenu gets this state's GameObject, and closing
    /// the archive shows the menu again.
    /// </summary>
    public void ShowArchiveUI()
    {
        if (archiveUI == null)
        {
            var archive = ResManager.Load("Prefabs/ArchiveUI");
            archiveUI = GameUtils.AddChild(UIStateComm.Instance.UiRoot, archive, false);
            (archiveUI.transform as RectTransform).anchoredPosition = Vector2.zero;
            (archiveUI.transform as RectTransform).sizeDelta = Vector2.zero;

            ArchiveUICtr archiveCtr = archiveUI.GetComponent<ArchiveUICtr>();
            archiveCtr.preMenu = gameObject;
            archiveCtr.onClose += () => 
            {
                EscMenu.SetActive(true);
                archiveUI = null;
            };

            EscMenu.SetActive(false);
        }
    }

    public void ShowOptionUI()
    {
		if (optionUI == null)
		{
			var optionPanel = ResManager.Load("Prefabs/newoptionPanel");
            optionUI = GameUtils.AddChild(UIStateComm.Instance.UiRoot, optionPanel, false);
			optionUI.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
         
            OptionCtr optionCtr = optionUI.GetComponent<OptionCtr>();
			optionCtr.DisableLanguage();
			optionCtr.cancelCallBack += () =>
			{
				EscMenu.SetActive(true);				
				optionUI = null;
			};

			EscMenu.SetActive (false);
		}        
    }

    public void ShowGuideContent()
    {
        if (guideContentUI == null)
        {
            var guidePanel = Cyrivan.UISystemNs.ResManager.Load("Prefabs/GuideContent");
            guideContentUI = GameUtils.AddChild(UIStateComm.Instance.UiRoot, guidePanel, false);
            guideContentUI.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

            GuideContent guideContent = guideContentUI.GetComponent<GuideContent>();
            guideContent.cancelCallBack += () =>
            {
                EscMenu.SetActive(true);
                guideContentUI = null;
            };

            EscMenu.SetActive(false);
        }
    }

    /// <summary>
    /// Checks in order: archive, options, then guide. Each Esc press closes only the first open
    /// panel found and shows the menu again. With none open, the state pops unless dead mode is
    /// set.
    /// </summary>
    public override void OnEsc()
    {
        if (archiveUI != null)
        {
            Destroy(archiveUI);
            EscMenu.SetActive(true);
        }
        else if (optionUI != null)
        {
            Destroy(optionUI);
            EscMenu.SetActive(true);
        }
        else if (guideContentUI != null)
        {
            Destroy(guideContentUI);
            EscMenu.SetActive(true);
        }
        else if (!isDeadMode)
        {
            UIStateMgr.Instance.PopState(false);
        }
    }

    /// <summary>
    /// true shows the menu, blurs the camera and pauses all audio; false hides it, resumes audio
    /// and removes the blur. A null EscMenu skips only the show/hide step.
    /// </summary>
    public void ShowEscMenu(bool show)
    {
        if (EscMenu != null)
        {
			EscMenu.SetActive(show);
		}

		if (show)
		{
			MessageManager.Instance.Dispatch("CameraBlur", new object[] { true }, DispatchType.IMME, 2f);
			Module<AudioModule>.Self.PauseAllAudio();

			// Only objs[0] is needed here; dead mode reads objs[1] separately.
			if (objs != null && objs.Length > 0)
			{
				if ((bool)objs [0])
				{
	                ShowArchiveUI ();
				}
			}
		}
		else
		{
			Module<AudioModule>.Self.ResumeAllAudio();
			MessageManager.Instance.Dispatch("CameraBlur", new object[] { false }, DispatchType.IMME, 2f);
		}
    }
}
