using Cyrivan;
using Cyrivan.ModuleNs;
using Cyrivan.ScenarioNs;

namespace Ccc
{
    /// <summary>
    /// The game session: a new game puts every module in its new-game state and enters play in
    /// the main scene; leaving play ends the session's modules and goes back to the start scene.
    /// The archive keeps one character, which a new game replaces.
    /// </summary>
    public class GameMgr : Module<GameMgr>
    {
        /// <summary>
        /// A new game replaces the one character the archive keeps, so there are never too many.
        /// </summary>
        public bool CheckTooManyCharacters()
        {
            return false;
        }

        public void NewGameEnterGaming()
        {
            ModuleMgr.Instance.Init();
            Module<ScenarioModule>.Self.LoadScenario(Scenes.Main);
        }

        public void ExitGaming()
        {
            ModuleMgr.Instance.Terminate();
            Module<ScenarioModule>.Self.LoadScenario(Scenes.Start);
        }
    }
}
