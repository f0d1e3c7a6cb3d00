namespace Cyrivan.InputSolutionNs
{
    // The menu screens: a plain screen's input (Esc, tabs, pages), each under its own mode.
    public class MissionBoardSolution : UIBaseSolution
    {
    }

    public class CommunitySolution : UIBaseSolution
    {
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
