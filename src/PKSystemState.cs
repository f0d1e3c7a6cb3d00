/*
 * Hosts the PK game UI with the bubble, hit number, VP bar and tips overlays on. Setup creates the
 * PK UI once, keeps its tween, pushes the PK input solution and starts a precedence BGM. Exit
 * stops that music, tells the PK controller to exit with the module's finish type and pops input.
 * Esc opens a confirm dialog in a coroutine while the game is paused through boolTrue.
 */
using System;
using System.Collections;
using UnityEngine;
using StateNs.StackState;
using Cyrivan.UISystemNs;
using Cyrivan.PKSystemNs;
using Cyrivan;
using Cyrivan.ModuleNs;
using Cyrivan.InputSolutionNs;
using Cyrivan.MessageSystem;
using Cyrivan.AudioNs;

public class PKSystemState : StateComponent
{
    private GameObject mPKSystem;
    /// <summary>
    /// The same instance is given to PauseGame and ResumeGame, which pairs each pause with its
    /// release.
    /// </summary>
    private BoolTrue boolTrue = new BoolTrue();
    public override UIStateMgr.StateType type
    {
        get
        {
            return UIStateMgr.StateType.PKSystem;
        }
    }

    public override bool focusUiBubbleEnable
    {
        get
        {
            return true;
        }
    }

    public override bool focusUiHitNumEnable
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

    public override bool tipsEnable
    {
        get
        {
            return true;
        }
    }

    public void Setup()
    {
        // Returns early if the UI already exists, so a second Setup neither pushes input nor
        // restarts the music.
        if (mPKSystem) return;

        GameObject prefab = (GameObject)ResManager.Load("Prefabs/PKSystemUI");
        mPKSystem = GameUtils.AddChild(Cyrivan.UISystemNs.UIStateComm.Instance.UiRoot, prefab);

        tween = mPKSystem.GetComponent<UIStateTween>();

        mPKSystem.GetComponent<RectTransform>().sizeDelta = Vector2.zero;

        Module<InputSolutionModule>.Self.Push(SolutionType.PKGame);
        Module<AudioModule>.Self.PlayPrecedenceBGM(AudioConfig.EffectBgm.Cdm130003);
    }

    public void Exit()
    {
        Module<AudioModule>.Self.StopPrecedenceBGM();
        PKSystemCtr.Instance.Exit(Module<PKSystem>.Self.FinishType);
        Module<InputSolutionModule>.Self.Pop();
    }

    public void Pop()
    {
        
    }

    public override void OnEsc()
    {
		base.OnEsc();
		// Runs as a coroutine, so OnEsc returns at once while the dialog waits for a choice.
		StartCoroutine(_OnEsc());
    }
	
	IEnumerator _OnEsc ()
	{
		bool isConfirm = false;
		bool isCancel = false;
		bool choiceFinished = false;
		string finalStr = TextMgr.GetStr(100429);
		System.Action confirm = ()=>{
			isConfirm = true;
			choiceFinished = true;
		};
		System.Action cancel = ()=>{
			isCancel = true;
			choiceFinished = true;
		};

        UIStateComm.Instance.PauseGame(boolTrue);
		// Passes the confirm and cancel actions first and the text for id 100429 as the prompt.
		MessageManager.Instance.Dispatch ("ChoiceTipsUI", new object[] { confirm, cancel, null, null, finalStr, false }, DispatchType.IMME, 2f);
		// Checks each frame until either action has set choiceFinished.
		yield return new WaitUntil(()=>{return choiceFinished;});
		// Confirm resumes the game and then force-exits the PK game; cancel only resumes. Either
		// branch releases the pause taken above.
		if(isConfirm)
		{
            UIStateComm.Instance.ResumeGame(boolTrue);
			Module<Cyrivan.PKSystemNs.PKSystem>.Self.ForceExitPK();
		}
		if(isCancel)
        {
            UIStateComm.Instance.ResumeGame(boolTrue);
        }
	}
}
