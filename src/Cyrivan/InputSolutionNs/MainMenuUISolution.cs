using Cyrivan.MessageSystem;
using Cyrivan.ModuleNs;
using Cyrivan.UISystemNs.MainMenu;

namespace Cyrivan.InputSolutionNs
{
    /// <summary>
    /// The main menu's input: a plain screen's, and the menu keys go straight to their pages.
    /// </summary>
    public class MainMenuUISolution : UIBaseSolution
    {
        internal static readonly ActionType[] PageKeys =
        {
            ActionType.ActionPkg, ActionType.ActionCharacter, ActionType.ActionCompound, ActionType.ActionMission,
            ActionType.ActionFavor, ActionType.ActionMap, ActionType.ActionCalender,
        };

        protected override void Update()
        {
            base.Update();
            for (int i = 0; i < PageKeys.Length; i++)
            {
                if (Module<PlayerActionModule>.Self.WasAcionPressed(PageKeys[i]))
                {
                    MessageManager.Instance.Dispatch("ShowMainMenu", new object[] { (MainMenuPage)i });
                }
            }
        }
    }
}
