namespace Cyrivan.InputSolutionNs
{
    // Dialogs, the treasure revealer, farm building and the mini-games read their own input;
    // each mode takes Esc, for its UI state, the talk's line its confirm, and the treasure
    // revealer and the catch-cow round their click too. A duel is fought with the play controls.

    /// <summary>
    /// A talk's line: the gamepad's confirm takes its first choice (next, on a line without
    /// choices); a click is the button's own.
    /// </summary>
    public class DialogSolution : UiSolution
    {
        protected override void Update()
        {
            base.Update();
            if (ModuleNs.Module<PlayerActionModule>.Self.FixedActionSet.primaryConfirm.WasPressed
                && Singleton<InputDeviceDetector>.Instance.CurDevice != InputDevice.MouseKeyboard)
            {
                UISystemNs.UIStateComm.Instance.dialogChoice.Choose(0);
            }
        }
    }

    /// <summary>
    /// The treasure finder's aim mode: a click picks the revealed target the view aims at.
    /// </summary>
    public class ReleaverSolution : UiSolution
    {
        protected override void Update()
        {
            base.Update();
            if (ModuleNs.Module<PlayerActionModule>.Self.FixedActionSet.primaryConfirm.WasPressed)
            {
                UISystemNs.TreasureRevealerUICtr.Instance.SelectAimed();
            }
        }
    }

    public class FarmBuildingModeSolution : UiSolution
    {
    }

    public class MiniFishingSolution : UiSolution
    {
    }

    public class MiniDartsSolution : UiSolution
    {
    }

    /// <summary>
    /// The catch-cow game: a click throws the rope, Esc leaves the round (as its screen's ExitGame).
    /// </summary>
    public class MiniCatchCowSolution : UiSolution
    {
        protected override void Update()
        {
            base.Update();
            if (ModuleNs.Module<PlayerActionModule>.Self.FixedActionSet.primaryConfirm.WasPressed)
            {
                NminiGamesNs.CatchCowAdaptor.Instance.MouseLeftDown();
            }
            if (ModuleNs.Module<PlayerActionModule>.Self.FixedActionSet.globalEsc.WasReleased)
            {
                NminiGamesNs.CatchCowAdaptor.Instance.Exit();
            }
        }
    }

    public class PKGameSolution : GamingSolution
    {
    }

    public class TeeterGameSolution : UiSolution
    {
    }

    public class DrawLineGameSolution : UiSolution
    {
    }

    public class ConstellationGameSolution : UiSolution
    {
    }

    public class GoBangSolution : UiSolution
    {
    }

    public class SwingGameSolution : UiSolution
    {
    }

    public class SnowBallSolution : UiSolution
    {
    }
}
