/*
 * Shows the HUD for the swing engagement game. Each frame it copies the runner controller's
 * remaining time, two swing angles and match progress into labels, dials, a shader mask and a
 * slider. It also shows the end-game hint while the controller allows ending. Message handlers
 * show timed speech bubbles. Start pushes the Swing input solution and OnDestroy pops it.
 * TryEndGameUI pauses the game and asks for confirmation before a forced end.
 */
using System;
using Cyrivan;
using Cyrivan.ActorNs;
using Cyrivan.EngagementsNs.GameNs;
using Cyrivan.InputSolutionNs;
using Cyrivan.MessageSystem;
using Cyrivan.ModuleNs;
using Cyrivan.TipsNs;
using Cyrivan.UISystemNs;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SwingGameUICtr : EngagementGameUIBase
{
    [Header("Time-UI")]
    [SerializeField]
    TextMeshProUGUI timeLabel;

    [Header("Circle-UI")]
    [SerializeField]
    Transform left;

    [SerializeField]
    Transform right;

    [SerializeField]
    RawImage circle;

    [SerializeField]
    GameObject endGameTips;
    
	[Header("Bubble")]
    [SerializeField]
    GameObject bubbleCtr;
    [SerializeField]
    TextMeshProUGUI bubbleLabel;
    
    [SerializeField]
    UISlider slider;

    TaskRunner.TaskObj taskObj;

    bool lastTips;

    int playerInputCount;
    int curInputIndex;

    SwingGameRunner runner;

    BoolTrue gamePause = new BoolTrue();

    /// <summary>
    /// Cast with as, so any runner that is not a SwingGameRunner leaves runner null, which Update
    /// then dereferences.
    /// </summary>
    public override void StartGame(EngagementGameRunner runner)
    {
        this.runner = runner as SwingGameRunner;
    }


    // Use this for initialization
    void Start()
    {
        endGameTips.SetActive(false);
        GetComponent<RectTransform>().sizeDelta = Vector2.zero;
        Module<InputSolutionModule>.Self.Push(SolutionType.Swing);
        MessageManager.Instance.PullsMM("SwingBeginBubble", ShowBubble, true);
        MessageManager.Instance.Subscribe("SwingSecondBubble", ShowSecondBubble);
    }

     /// <summary>
     /// The first argument is a text id. Any pending bubble task is cancelled. The bubble shows
     /// after 1 s and hides after a further 3 s.
     /// </summary>
     void ShowBubble(bool succes, params object[] obj)
    { 
        if (!succes)
            return;
        int tid = (int)obj[0];
        string tips = TextMgr.GetStr(tid);
        if (taskObj != null)
            Singleton<TaskRunner>.Instance.CancelTask(taskObj);
        taskObj = Singleton<TaskRunner>.Instance.RunDelayTask(1.0f, false, () =>
        {
            bubbleLabel.text = tips;
            bubbleCtr.SetActive(true);
            // Reassigning taskObj to the inner task lets a later call or OnDestroy cancel
            // whichever stage is pending.
            taskObj = Singleton<TaskRunner>.Instance.RunDelayTask(3.0f, false, () =>
            { 
                bubbleCtr.SetActive(false);
                bubbleLabel.text = string.Empty;
            });
        });
    }

    void ShowSecondBubble(params object[] objs)
    {
        ShowBubble(true, objs);
    }

    void OnDestroy()
    {
        if (taskObj != null)
            Singleton<TaskRunner>.Instance.CancelTask(taskObj);
        MessageManager.Instance.Unsubscribe("SwingSecondBubble", ShowSecondBubble);
        Module<InputSolutionModule>.Self.Pop();
    }

    void Update()
    {
        if (runner.Ctr != null && runner.Ctr.Gaming)
        {
            // The "0" format rounds to whole seconds, for example 12.6 shows as 13.
            timeLabel.text = runner.Ctr.LastTime.ToString("0");
            // Angles are offset by -90 degrees about z, so an angle of 90 gives a rotation of 0.
            right.eulerAngles = Vector3.forward * (runner.Ctr.AngleRight - 90);
            left.eulerAngles = Vector3.forward * (runner.Ctr.AngleLeft - 90);
            circle.material.SetFloat("_Mask", runner.Ctr.MatchProcess);
            slider.Value = runner.Ctr.MatchProcess;

            if (runner.Ctr.CanEndGame)
            {
                // The hint is toggled only when its state changes.
                if (!endGameTips.activeSelf)
                    endGameTips.SetActive(true);
            }
            else
            {
                if (endGameTips.activeSelf)
                    endGameTips.SetActive(false);
            }
        }
    }

    public override void TryEndGameUI()
    {        
        // The game is paused with the gamePause token and the HUD is hidden while the choice
        // dialog is open.
        UIStateComm.Instance.PauseGame(gamePause);
        gameObject.SetActive(false);
        // Yes resumes the game and then forces the end. No shows the HUD again and resumes.
        Action _yes = () => {
            UIStateComm.Instance.ResumeGame(gamePause);
            runner.Ctr.EndGame(SwingForceCtr.EndType.Force);
        };
        Action _no = () => {
            gameObject.SetActive(true);
            UIStateComm.Instance.ResumeGame(gamePause);
        };
        MessageManager.Instance.Dispatch("ChoiceTipsUI", new object[] {
                _yes,
                _no,
                null ,
                null,
				TextMgr.GetStr(102907),
                true
            }
        , DispatchType.IMME, 2.0f);
    }
}
