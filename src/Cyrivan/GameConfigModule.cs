/*
 * Reads GameConfig.json from the CccData folder once when the module loads and keeps the parsed
 * object. A missing file gives a default-constructed GameConfig instead; a present file is parsed
 * with JsonUtility.
 */
using System.IO;
using Cyrivan.ModuleNs;
using GameConfigNs;
using UnityEngine;

namespace Cyrivan
{
    /// <summary>
    /// Reads the game's scene configuration (CccData/GameConfig.json) once at load.
    /// </summary>
    public class GameConfigModule : Module<GameConfigModule>
    {
        public GameConfig GameConfig { get; private set; }

        protected override void OnLoad()
        {
            base.OnLoad();
            string path = Path.Combine(Config.CccDataPath, "GameConfig.json");
            GameConfig = File.Exists(path) ? JsonUtility.FromJson<GameConfig>(File.ReadAllText(path)) : new GameConfig();
        }
    }
}
