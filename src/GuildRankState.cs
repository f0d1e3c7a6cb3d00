/*
 * Guild rank screen that pauses the game. ShowGuildUI spawns the GuildRankUI prefab, shows the
 * ranking, blurs the camera and pushes the UI input solution. ExitGuild undoes these steps in
 * reverse order, and Esc asks UIStateMgr to pop the state.
 */
using UnityEngine;
using Cyrivan.MessageSystem;
using StateNs.StackState;
using Cyrivan.UISystemNs;
using Cyrivan;
using Cyrivan.ModuleNs;
using Cyrivan.InputSolutionNs;

public class GuildRankState : StateComponent
{
    /// <summary>
    /// The spawned rank panel, destroyed by ExitGuild.
    /// </summary>
    public GameObject guildRank;
    public override UIStateMgr.StateType type
    {
        get
        {
            return UIStateMgr.StateType.GuildRank;
        }
    }

    public override bool GamePause
    {
        get
        {
            return true;
        }
    }

    public void ShowGuildUI ()
    {
        var GuildRankUI = ResManager.Load("Prefabs/GuildRankUI");
        guildRank = GameUtils.AddChild(UIStateComm.Instance.UiRoot, GuildRankUI, false);
        guildRank.GetComponent<GuildRankUICtr>().ShowRank();
        MessageManager.Instance.Dispatch("CameraBlur", new object[] { true }, DispatchType.IMME, 2f);

		Module<InputSolutionModule>.Self.Push(Cyrivan.InputSolutionNs.SolutionType.UIBase);
    }

    public void ExitGuild ()
    {
		Module<InputSolutionModule>.Self.Pop();
        MessageManager.Instance.Dispatch("CameraBlur", new object[] { false }, DispatchType.IMME, 2f);
        UnityEngine.Object.Destroy(guildRank);
    }

    public override void OnEsc()
    {
        // Unlike EngagementState, this skips the base handler before popping.
        UIStateMgr.Instance.PopState(false);
    }
}
