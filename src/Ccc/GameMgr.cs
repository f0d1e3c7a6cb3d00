using System.Collections.Generic;
using System.IO;
using Cyrivan;
using Cyrivan.ArchiveNs;
using Cyrivan.ModuleNs;
using Cyrivan.ScenarioNs;
using Cyrivan.UISystemNs;

namespace Ccc
{
    /// <summary>
    /// The game session: a new game puts every module in its new-game state and makes the player's
    /// actor, which the character creator then shapes; entering play takes it to the main scene;
    /// leaving play ends the session's modules and goes back to the start scene and its title
    /// screen. The archive keeps one character, which a new game replaces.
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

        /// <summary>
        /// The saves by character: the one character with its save, if any.
        /// </summary>
        public List<List<ArchiveSummary>> GetSortedSummary()
        {
            List<List<ArchiveSummary>> all = new List<List<ArchiveSummary>>();
            if (File.Exists(Archive.CurPlayerPath))
            {
                all.Add(new List<ArchiveSummary> { new ArchiveSummary(Archive.CurPlayerPath) });
            }
            return all;
        }

        // The player's actor id (a save gives its own).
        const int PlayerActorId = 1;

        /// <summary>
        /// Every module in its new-game state, the player's actor made for the new game, the
        /// villagers put in their places and the story's first script to run (a save brings its
        /// own).
        /// </summary>
        public void NewGame()
        {
            ModuleMgr.Instance.Init();
            Module<Player>.Self.CreatePlayer(PlayerActorId);
            Module<Cyrivan.NpcInstanceNs.NpcInstanceModule>.Self.CreateInitNpc();
            // The story begins with its first manager script.
            Module<Story>.Self.ScriptMgr.AddToLoadList(StoryConstants.ManagerScriptMissionNoMin);
        }

        /// <summary>
        /// The new game made (NewGame, then the character creator on its player) played in the
        /// main scene from the HUD, over the title, its story running.
        /// </summary>
        public void NewGameEnterGaming()
        {
            Module<ScenarioModule>.Self.LoadScenario(Scenes.Main);
            UIStateMgr.Instance.PopToState(UIStateMgr.StateType.Start);
            UIStateMgr.Instance.ChangeStateByType(UIStateMgr.StateType.Play);
            Module<Story>.Self.Start();
        }

        /// <summary>
        /// Back to the title screen, the first screen under play, shown once the start scene is in.
        /// </summary>
        public void ExitGaming()
        {
            ModuleMgr.Instance.Terminate();
            Module<ScenarioModule>.Self.LoadScenario(Scenes.Start);
            UIStateMgr.Instance.PopToState(UIStateMgr.StateType.Start);
        }
    }
}
