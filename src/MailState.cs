/*
 * Shows the mail UI as a pausing state with tips enabled. MailUI pushes the mail input solution
 * and puts the mail prefab, stretched, under the UI root. Exit destroys it and pops input.
 */
using UnityEngine;
using Cyrivan;
using StateNs.StackState;
using Cyrivan.UISystemNs;
using Cyrivan.InputSolutionNs;
using Cyrivan.ModuleNs;

public class MailState : StateComponent
{
    private GameObject mail;

    public override UIStateMgr.StateType type
    {
        get
        {
            return UIStateMgr.StateType.Mail;
        }
    }

    public override bool GamePause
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

    public void MailUI()
    {
        Module<InputSolutionModule>.Self.Push(SolutionType.MailUI);

        // old holds the loaded prefab asset; the instance created from it is stored in mail.
        GameObject old = ResManager.Load("Prefabs/MailUI") as GameObject;
        mail = GameUtils.AddChild(Cyrivan.UISystemNs.UIStateComm.Instance.UiRoot, old);
        mail.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
    }

    public void Exit()
    {
        GameObject.Destroy(mail);

        Module<InputSolutionModule>.Self.Pop();
    }

	public override void OnEsc()
	{
		base.OnEsc();
		// The state is popped only when the mail controller's CanExit is true; otherwise only the
		// base handling runs.
		if(this.mail.GetComponent<MailUICtr>().CanExit)
			Cyrivan.UISystemNs.UIStateMgr.Instance.PopState();
	}
}
