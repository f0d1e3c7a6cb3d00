using Cyrivan.ModuleNs;
using RensaTia;
using UnityEngine;

namespace Cyrivan.InputSolutionNs
{
    /// <summary>
    /// At the mission board (SceneItemManager.curMissionBoard): the arrows move the selection over
    /// its papers and the mouse aims at the one under it, each shown outlined; confirm opens the
    /// selected paper's page. While a page is open the board takes no input; Esc (the base) leaves
    /// the page, else the board.
    /// </summary>
    public class MissionBoardSolution : UIBaseSolution
    {
        private Vector3 lastMouse;
        private RensaTia.MissionBoard.BoardItem shown;

        protected override void Enter()
        {
            lastMouse = Input.mousePosition;
            shown = null;
        }

        protected override void Update()
        {
            base.Update();
            SceneItemMissionBoard board = Module<SceneItemManager>.Self.curMissionBoard;
            if (board == null || board.inputLock)
            {
                return;
            }
            FixedActionSet actions = Module<PlayerActionModule>.Self.FixedActionSet;
            if (actions.moveLeft.WasPressed)
            {
                board.SelectLeft();
            }
            if (actions.moveRight.WasPressed)
            {
                board.SelectRight();
            }
            if (actions.moveUp.WasPressed)
            {
                board.SelectUp();
            }
            if (actions.moveDown.WasPressed)
            {
                board.SelectDown();
            }
            if (Input.mousePosition != lastMouse)
            {
                lastMouse = Input.mousePosition;
                board.ToggleAim();
            }
            if (board.selectBoardItem != shown)
            {
                shown = board.selectBoardItem;
                board.UpdateShowSelect();
            }
            if (actions.primaryConfirm.WasPressed)
            {
                board.OnClick();
            }
        }
    }

    // The menu screens: a plain screen's input (Esc, tabs, pages), each under its own mode.

    /// <summary>
    /// A villager's talk menu: the gamepad's confirm takes its first choice; a click is the
    /// button's own.
    /// </summary>
    public class CommunitySolution : UIBaseSolution
    {
        protected override void Update()
        {
            base.Update();
            CommunicateState menu = UISystemNs.UIStateMgr.Instance.currentState as CommunicateState;
            if (menu != null && Module<PlayerActionModule>.Self.FixedActionSet.primaryConfirm.WasPressed
                && Singleton<InputDeviceDetector>.Instance.CurDevice != InputDevice.MouseKeyboard)
            {
                menu.Choose(0);
            }
        }
    }

    public class ArchiveUISolution : UIBaseSolution
    {
    }

    public class ChoiceTipSolution : UIBaseSolution
    {
    }

    public class ChoiceTipSolution_WithNum : UIBaseSolution
    {
    }

    public class HomeUpgradeSolution : UIBaseSolution
    {
    }

    public class GiveGiftSolution : UIBaseSolution
    {
    }

    public class OrderDishedSolution : UIBaseSolution
    {
    }

    public class MissionBoardUISolution : UIBaseSolution
    {
    }

    public class CreationBoardUISolution : UIBaseSolution
    {
    }

    public class MailUISolution : UIBaseSolution
    {
    }

    public class UIGuideSolution : UIBaseSolution
    {
    }

    public class LevelSelectSolution : UIBaseSolution
    {
    }

    public class PlayerAbilityUISolution : UIBaseSolution
    {
    }

    public class ColorConfigSolution : UIBaseSolution
    {
    }

    public class CamCaptureSolution : UIBaseSolution
    {
    }
}
