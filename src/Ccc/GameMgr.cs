using System.Collections.Generic;
using System.IO;
using Cyrivan;
using Cyrivan.ArchiveNs;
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
